using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine;

public class ChallengeControl : MonoBehaviour {

    private static readonly string FILE_PATH = "/ChallengeData.dat";
    public static ChallengeControl challengeControl;

    public const int MINUTES_BETWEEN_CHALLENGES = 15;

    public Challenge activeChallenge;

    private DateTime lastChallengeRewardClaimedTime = DateTime.Now;

    /**
     * Sets the lastChallengeRewardClaimedTime to DateTime.Now and only when the activeChallenge's claimed boolean is true
     * 
     * Postcondition:
     * - Challenge is completed
     * - Reward is claimed 
     */
    public void ChallengeCompletedAndRewardClaimed() {
        if (activeChallenge.GetIsRewardClaimed()) {
            lastChallengeRewardClaimedTime = DateTime.Now;
        } else {
            Debug.Log("Tryed to alter the time on which the last challenge has been completed and reward was claimed, but the reward has not yet been claimed or the challenge is not yet completed");
        }
    }

    public DateTime GetLastChallengeRewardClaimedTime() {
        return lastChallengeRewardClaimedTime;
    }

    private void Awake() {
        if (challengeControl == null) {
            DontDestroyOnLoad(gameObject); //As long as the game is running the challengeControl has to exist
            challengeControl = this;
        }else if (challengeControl != this) {
            Destroy(gameObject);
        }
    }

    private void OnEnable() {
        if (File.Exists(Application.persistentDataPath + FILE_PATH)) {
            //Preconditions, file has been serialized
            //Don't need to check if file is empty, because if file is empty or was not succesfully deleted
            //this game will try to deserialize challenge data a second time, which will result in an exception being thrown
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Open(Application.persistentDataPath + FILE_PATH, FileMode.Open);
            ChallengeData data = (ChallengeData)bf.Deserialize(file);
            file.Close();

            activeChallenge = data.activeChallenge;
            lastChallengeRewardClaimedTime = data.lastChallengeRewardClaimedTime;
        }
    }

    private void OnApplicationPause(bool pauseState) {
        if (pauseState) {
            //Serialization of challenges data when app goes into out of focus state
            BinaryFormatter bf = new BinaryFormatter();
		    FileStream file = File.Create(Application.persistentDataPath + FILE_PATH);

		    ChallengeData data = new ChallengeData(activeChallenge, lastChallengeRewardClaimedTime);
            bf.Serialize(file, data);
            file.Close();
        }
    }

    private void OnDisable() {
        OnApplicationPause(true);
    }
}

[Serializable]
class ChallengeData {
    //Has to be public and serializable in a way Binary Formatter can recognize, lists can't be serialized and pass this
    //class to the file stream
    public Challenge activeChallenge;
    public DateTime lastChallengeRewardClaimedTime;

    public ChallengeData(Challenge activeChallenge, DateTime lastChallengeRewardClaimedTime) {
        this.activeChallenge = activeChallenge;
        this.lastChallengeRewardClaimedTime = lastChallengeRewardClaimedTime;
    }
}
