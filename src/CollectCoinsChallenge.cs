/*
 * Coin collecting challenge with goals of 12, 25 or 50 coins, paid 40, 80 or 150 coins.
 */
using UnityEngine;

[System.Serializable]
public class CollectCoinsChallenge : Challenge {

	public CollectCoinsChallenge() : base() {}

	public override void InitializeGoalsAndRewards() {
		SetGoals(12f, 25f, 50f);
		SetRewards(40, 80, 150);
	}

	public override string GetChallengeMessage() {
		return "Collect " + GetGoal() + " coins " + base.GetStringFormattedProgress(); 
	}
}
