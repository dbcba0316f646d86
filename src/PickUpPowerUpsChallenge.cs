/*
 * Power-up collecting challenge with goals of 5, 10 or 20 pickups, paid 40, 80 or 150 coins.
 */
using UnityEngine;

[System.Serializable]
public class PickUpPowerUpsChallenge : Challenge {

	public PickUpPowerUpsChallenge() : base() {}

	public override void InitializeGoalsAndRewards() {
		SetGoals(5, 10, 20);
		SetRewards(40, 80, 150);
	}

	public override string GetChallengeMessage() {
		return "Pick up " + GetGoal() + " power-ups " + base.GetStringFormattedProgress(); 
	}

}
