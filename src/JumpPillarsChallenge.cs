/*
 * Pillar jumping challenge with goals of 200, 400 or 800 pillars, paid 40, 80 or 150 coins.
 */
using UnityEngine;

[System.Serializable]
public class JumpPillarsChallenge : Challenge {

	public JumpPillarsChallenge() : base() {}

	public override void InitializeGoalsAndRewards() {
		SetGoals(200, 400, 800);
		SetRewards(40, 80, 150);
	}

	public override string GetChallengeMessage() {
		return "Jump on " + GetGoal() + " pillars " + base.GetStringFormattedProgress(); 
	}

}
