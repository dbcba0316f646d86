/*
 * Boat sinking challenge with goals of 8, 15 or 30 boats, paid 40, 80 or 150 coins; it is also the
 * default on first launch.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SinkBoatsChallenge : Challenge {

	public SinkBoatsChallenge() : base() {}

	public override void InitializeGoalsAndRewards() {
		SetGoals(8, 15, 30);
		SetRewards(40, 80, 150);
	}

	public override string GetChallengeMessage() {
		return "Sink " + GetGoal() + " rescue boats " + base.GetStringFormattedProgress(); 
	}

}
