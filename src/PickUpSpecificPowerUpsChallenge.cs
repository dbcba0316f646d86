/*
 * Challenge to pick up one kind of power-up, chosen by index, with goals of 4, 8 or 15 paid 40, 80
 * or 150 coins.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PickUpSpecificPowerUpsChallenge : Challenge {

	/// <summary>
	/// Stays -1 while the base constructor runs and is replaced by the constructor argument
	/// afterwards.
	/// </summary>
	private int powerUpIndex = -1;

	public PickUpSpecificPowerUpsChallenge(int powerUpIndex) : base() {
		this.powerUpIndex = powerUpIndex;
	}

	public int GetPowerUpIndex() {
		return powerUpIndex;
	}

	public override void InitializeGoalsAndRewards() {
		SetGoals(4, 8, 15);
		SetRewards(40, 80, 150);
	}

	public override string GetChallengeMessage() {
		string powerUpName;
		switch (powerUpIndex) {
			case PowerUpsManager.INDEX_POWER_UP_DOUBLE_COINS:
				powerUpName = "double coins";
				break;
			case PowerUpsManager.INDEX_POWER_UP_FREEZE_CUBES:
				powerUpName = "freeze pillars";
				break;
			case PowerUpsManager.INDEX_POWER_UP_COLOR_BLIND:
				powerUpName = "color blind";
				break;
			default:
				// Only three indices have names; any other index makes the message throw.
				throw new Exception("No name found for the power-up with index: " + powerUpIndex);
		}
		return "Pick up " + GetGoal() + " " + powerUpName + " power-ups " + GetStringFormattedProgress(); 
	}

}
