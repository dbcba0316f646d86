/*
 * Score challenge with goals of 150, 200 or 250 points, paid 40, 80 or 150 coins respectively.
 */
using UnityEngine;

[System.Serializable]
public class AchieveScoreChallenge : Challenge {

	public AchieveScoreChallenge() : base() {}

	public override void InitializeGoalsAndRewards() {
		SetGoals(150f, 200f, 250f);
		SetRewards(40, 80, 150);
	}

	public override string GetChallengeMessage() {
		return "Score " + GetGoal() + " points " + base.GetStringFormattedProgress(); 
	}
}
