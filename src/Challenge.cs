/*
 * Holds one randomly rolled goal, its paired coin reward and the player's progress toward that
 * goal. The constructor calls the subclass's InitializeGoalsAndRewards and checks that goals and
 * rewards were filled with equal counts. It then rolls a single index that it uses for both
 * arrays. Game events raise progress through IncrementProgress or SetNewProgress, and reaching the
 * goal clamps progress to it. ClaimReward then pays the coins once and notifies the challenge
 * controller.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class Challenge {

	private float[] goals;
	private int[] rewards;
	private float activeGoal;
	private int activeReward;
	private float progress;
	private bool isRewardClaimed = false;

	/// <summary>
	/// Overrides run before the subclass constructor body, so they must not read fields the
	/// subclass sets there.
	/// </summary>
	public Challenge() {
		InitializeGoalsAndRewards();
		CheckInitializedGoalsAndRewards();
		PickGoalAndReward();
	}

	public abstract void InitializeGoalsAndRewards();

	public abstract string GetChallengeMessage();

	private void CheckInitializedGoalsAndRewards() {
		if (goals != null && rewards != null) {
			if (goals.Length != rewards.Length) {
				throw new Exception("Amount of goals and rewards set are not equal");
			}
		} else {
			throw new Exception("No goals and/or rewards initialized");
		}
	}

	private void PickGoalAndReward() {
		// The integer upper bound is exclusive; with goals (8, 15, 30) and rewards (40, 80, 150),
		// index 1 gives goal 15 and reward 80.
		int randomGoalIndex = UnityEngine.Random.Range(0, goals.Length);
		activeGoal = goals[randomGoalIndex];
		activeReward = rewards[randomGoalIndex];
		Debug.Log("Possible goals/rewards: " + goals.Length + "/" + rewards.Length + ", rolled goal/reward index: " + randomGoalIndex 
					+ ", goal/reward: " + activeGoal+"/"+activeReward);
	}

	protected void SetGoals(params float[] goals) {
		this.goals = goals;
	}

	protected void SetRewards(params int[] rewards) {
		this.rewards = rewards;
	}

	public bool IsChallengeCompleted() {
		return progress >= activeGoal;
	}

	public float GetGoal() {
		return activeGoal;
	}

	public float GetProgress() {
		return progress;
	}

	public float GetReward() {
		return activeReward;
	}

	public bool GetIsRewardClaimed() {
		return isRewardClaimed;
	}

	public void IncrementProgress(float increment) {
		progress += increment;
		if (progress >= activeGoal) {
			CompleteChallenge();
		}
	}

	public void SetNewProgress(float progress) {
		//So the setter can be called multiple times, will only update if value is greater than previous
		if (progress > this.progress) {
			this.progress = progress;
		}
		if (progress >= activeGoal) {
			CompleteChallenge();
		}
	}

	public void CompleteChallenge() {
		progress = activeGoal;
	}

	public void ClaimReward() {
		if (progress >= activeGoal && !isRewardClaimed) {
			GameControl.gameControl.coins += activeReward;
			isRewardClaimed = true;
			ChallengeControl.challengeControl.ChallengeCompletedAndRewardClaimed();
		}
	}

	protected string GetStringFormattedProgress() {
		return "(" + GetProgress() + "/" + GetGoal() + ")";
	}
}
