/*
 * Chooses which challenge is active and routes gameplay events into it. The active challenge lives
 * on the shared ChallengeControl instance, and Start seeds it with a boat-sinking challenge when
 * none exists. RollNewChallenge replaces it only after its reward was claimed and the cooldown
 * since that claim has run out. Each event method checks the active challenge's exact runtime type
 * and advances its progress when it matches. The color and power-up variants also require the
 * event's value to match the one rolled into the challenge.
 */
using UnityEngine;
using System;

public class ChallengeManager : MonoBehaviour {

	/// <summary>
	/// Must equal the number of cases in RollNewChallenge: a smaller value makes the highest cases
	/// unreachable, and a larger one falls through to the default branch and leaves the old
	/// challenge in place.
	/// </summary>
	public const int AMOUNT_OF_CHALLENGES = 8; //remember to update to amount of challenges you are adding

	// Use this for initialization
	void Start () {
		if (ChallengeControl.challengeControl.activeChallenge == null) {
			//Set to default sink challenge only for the first time when no challenge has been set (app first booted)
			ChallengeControl.challengeControl.activeChallenge = new SinkBoatsChallenge();
		}
	}

	/******
	CHALLENGE MANAGER
	******/

	public void RollNewChallenge() {
		if (CanRollNewChallenge()) {
			// Yields 0 to AMOUNT_OF_CHALLENGES - 1, with one case per challenge type, so each type
			// is equally likely.
			int randomIndex = UnityEngine.Random.Range(0, AMOUNT_OF_CHALLENGES);
			switch(randomIndex) {
				case 0:
					ChallengeControl.challengeControl.activeChallenge = new SinkBoatsChallenge();
					break;
				case 1:
					ChallengeControl.challengeControl.activeChallenge = new CollectCoinsChallenge();
					break;
				case 2:
					ChallengeControl.challengeControl.activeChallenge = new AchieveScoreChallenge();
					break;
				case 3:
					ChallengeControl.challengeControl.activeChallenge = new JumpPillarsChallenge();
					break;
				case 4:
					ChallengeControl.challengeControl.activeChallenge = new PickUpPowerUpsChallenge();
					break;
				case 5:
					// Picks one of the cube color names; JumpedPillar later compares incoming
					// colors against it with a case-sensitive string match.
					int randomCubeColorIndex = UnityEngine.Random.Range(0, GameManager.CUBE_COLORS.Length);
					ChallengeControl.challengeControl.activeChallenge = 
									new JumpSpecificColorPillarsChallenge(GameManager.CUBE_COLORS[randomCubeColorIndex]);
					break;
				case 6:
					int randomPowerUpIndex = UnityEngine.Random.Range(0, PowerUpsManager.POWER_UP_AMOUNT);
					ChallengeControl.challengeControl.activeChallenge = new PickUpSpecificPowerUpsChallenge(randomPowerUpIndex);
					break;
				case 7:
					ChallengeControl.challengeControl.activeChallenge = new ShareChallenge();
					break;
				default:
					Debug.Log("No challenge found for roll: "+randomIndex);
					break;
			}
		} else {
			Debug.Log("Trying to roll a new challenge, but time till new challenge has not yet been passed, minutes left: "+GetMinutesLeftTillNewChallenge());
		}
	}

	public int GetMinutesLeftTillNewChallenge() {
		// Uses local time and floors whole minutes, so 14.7 minutes elapsed counts as 14; the
		// result goes negative once the wait is over.
		TimeSpan timeSinceLastClaim = DateTime.Now.Subtract(ChallengeControl.challengeControl.GetLastChallengeRewardClaimedTime());
		int totalMinutesSinceLastClaim = (int) Math.Floor(timeSinceLastClaim.TotalMinutes);
		return ChallengeControl.MINUTES_BETWEEN_CHALLENGES - totalMinutesSinceLastClaim;
	}

	public bool CanRollNewChallenge() {
		return ChallengeControl.challengeControl.activeChallenge.GetIsRewardClaimed() //reward must be claimed for the active challenge if should get a new one
				&& GetMinutesLeftTillNewChallenge() <= 0; //time since last claim must be at least 15 minutes
	}

	/******
	CHALLENGE FUNCTIONS, CALLED WHEN SOMETHING HAPPENS IN GAME
	******/

	public void BoatSunken() {
		//Sink boats active challenge
		if (ChallengeControl.challengeControl.activeChallenge.GetType() == typeof(SinkBoatsChallenge)) {
			// Each sunken boat counts one toward the goal.
			ChallengeControl.challengeControl.activeChallenge.IncrementProgress(1);
		}
	}

	public void ScoreAchieved(int score) {
		//Achieve score active challenge
		if (ChallengeControl.challengeControl.activeChallenge.GetType() == typeof(AchieveScoreChallenge)) {
			// SetNewProgress keeps the highest score reported so far rather than summing runs.
			ChallengeControl.challengeControl.activeChallenge.SetNewProgress(score);
		}
	}

	public void PickedUpCoin() {
		//Coin pickup active challenge
		if (ChallengeControl.challengeControl.activeChallenge.GetType() == typeof(CollectCoinsChallenge)) {
			ChallengeControl.challengeControl.activeChallenge.IncrementProgress(1);
		}
	}

	public void PickedUpPowerUp(int powerUpIndex) {
		//Power up pickup active challenge
		if (ChallengeControl.challengeControl.activeChallenge.GetType() == typeof(PickUpPowerUpsChallenge)) {
			ChallengeControl.challengeControl.activeChallenge.IncrementProgress(1);
		} else if (ChallengeControl.challengeControl.activeChallenge.GetType() == typeof(PickUpSpecificPowerUpsChallenge)) {
			// The cast is valid because the exact type was just checked.
			PickUpSpecificPowerUpsChallenge challenge = (PickUpSpecificPowerUpsChallenge) ChallengeControl.challengeControl.activeChallenge;
			if (challenge.GetPowerUpIndex() == powerUpIndex) {
				challenge.IncrementProgress(1);
			}
		}
	}

	public void JumpedPillar(string color) {
		//Jump pillars active challenges
		if (ChallengeControl.challengeControl.activeChallenge.GetType() == typeof(JumpPillarsChallenge)) {
			ChallengeControl.challengeControl.activeChallenge.IncrementProgress(1);
		} else if (ChallengeControl.challengeControl.activeChallenge.GetType() == typeof(JumpSpecificColorPillarsChallenge)) {
			JumpSpecificColorPillarsChallenge challenge = (JumpSpecificColorPillarsChallenge) ChallengeControl.challengeControl.activeChallenge;
			if (challenge.GetColor().Equals(color)) {
				challenge.IncrementProgress(1);
			}
		}
	}

	public void SharedScore() {
		//Share challenge
		if (ChallengeControl.challengeControl.activeChallenge.GetType() == typeof(ShareChallenge)) {
			ChallengeControl.challengeControl.activeChallenge.IncrementProgress(1);
		}
	}
}
