/*
 * Single-share challenge: one share completes it and pays 50 coins.
 */
using UnityEngine;

[System.Serializable]
public class ShareChallenge : Challenge {

	public ShareChallenge() : base() {}

	public override void InitializeGoalsAndRewards() {
		SetGoals(1);
		SetRewards(50);
	}

	public override string GetChallengeMessage() {
		return "Share your score"; 
	}
}
