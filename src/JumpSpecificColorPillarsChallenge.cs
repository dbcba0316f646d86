/*
 * Challenge to jump on pillars of one color, with goals of 50, 100 or 200 paid 40, 80 or 150
 * coins.
 */
using UnityEngine;
using System;

[System.Serializable]
public class JumpSpecificColorPillarsChallenge : Challenge {

	private string color;

	public JumpSpecificColorPillarsChallenge(string color) : base() {
		// Set after the base constructor has already rolled the goal, so the goal cannot depend on
		// the color.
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
			case GameManager.CUBE_RED_NAME:
				colorName = "red";
				break;
			case GameManager.CUBE_GREEN_NAME:
				colorName = "green";
				break;
			case GameManager.CUBE_BLUE_NAME:
				colorName = "blue";
				break;
			case GameManager.CUBE_YELLOW_NAME:
				colorName = "yellow";
				break;
			default:
				// A color that is not among the four cube names makes the message throw.
				throw new Exception("No name found for pillar with color: "+color);
		}
		return "Jump on " + GetGoal() + " " + colorName + " pillars " + base.GetStringFormattedProgress(); 
	}

}
