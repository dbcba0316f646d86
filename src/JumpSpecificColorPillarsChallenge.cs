using UnityEngine;
using System;

[System.Serializable]
public class JumpSpecificColorPillarsChallenge : Challenge {

	private string color;

	public JumpSpecificColorPillarsChallenge(string color) : base() {
		this.color = color;
	}

	public string GetColor() {
		return color;
	}

	public override void InitializeGoalsAndRewards() {
		SetGoals(50, 100, 200);
		SetRewards(40, 80, 150);
	}

	public override string GetChallengeMessage() {
		string colorName;
		switch (color) {
			case "CubeRed":
				colorName = "red";
				break;
			case "CubeGreen":
				colorName = "green";
				break;
			case "CubeBlue":
				colorName = "blue";
				break;
			case "CubeYellow":
				colorName = "yellow";
				break;
			default:
				throw new Exception("No name found for pillar with color: "+color);
		}
		return "Jump on " + GetGoal() + " " + colorName + " pillars " + base.GetStringFormattedProgress(); 
	}

}
