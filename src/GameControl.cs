using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine;

public class GameControl : MonoBehaviour {

    public static readonly string FILE_PATH = "/GameData.dat";

    public const int NO_ADS_PURCHASE_ID = 175901;

    public static GameControl gameControl;

    public static readonly int COINS_FOR_CHARACTER = 100;

    public static readonly int WATCH_AD_REWARD_COINS = 20;

    public Character selectedCharacter;

    public int highscore;
    public int coins;

    [SerializeField]
    private int noAds;

    public void NoAdsPurchased() {
        noAds = NO_ADS_PURCHASE_ID;
    }

    public bool IsNoAdsActive() {
        return noAds == NO_ADS_PURCHASE_ID;
    }

    private void Awake() {
        if (gameControl == null) {
            DontDestroyOnLoad(gameObject); //As long as the game is running the gameControl has to exist
            gameControl = this;
        }else if (gameControl != this) {
            Destroy(gameObject);
        }

        selectedCharacter = CharactersControl.charactersControl.GetCharacterForId(CharactersControl.DEFAULT_CHARACTER_ID);
    }

    private void OnEnable() {
        if (File.Exists(Application.persistentDataPath + FILE_PATH)) {
            //Preconditions, file has been serialized
            //Don't need to check if file is empty, because if file is empty or was not succesfully deleted
            //this game will try to deserialize game data a second time, which will result in an exception being thrown
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Open(Application.persistentDataPath + FILE_PATH, FileMode.Open);
            GameData data = (GameData)bf.Deserialize(file);
            file.Close();

            if (data.selectedCharacter != null && CharactersControl.charactersControl.IsCharacterUnlockedWithId(data.selectedCharacter.id)) {
                selectedCharacter = data.selectedCharacter;
            }else {
                selectedCharacter = CharactersControl.charactersControl.GetCharacterForId(CharactersControl.DEFAULT_CHARACTER_ID);
            }

            highscore = data.highscore;
            coins = data.coins;
            noAds = data.noAds;
        }
    }

    private void OnApplicationPause(bool pauseState) {
        if (pauseState) {
            //Serialization of the game control data when app goes into out of focus state
            BinaryFormatter bf = new BinaryFormatter();
		    FileStream file = File.Create(Application.persistentDataPath + FILE_PATH);

		    GameData data = new GameData(selectedCharacter, highscore, coins, noAds);
            bf.Serialize(file, data);
            file.Close();
        }
    }

    private void OnDisable() {
        OnApplicationPause(true);
    }
}

[Serializable]
class GameData {
    //Has to be public and serializable in a way Binary Formatter can recognize, lists can't be serialized and pass this
    //class to the file stream
    public Character selectedCharacter;
    public int highscore;
    public int coins;
    public int noAds;

    public GameData(Character selectedCharacter, int highscore, int coins, int noAds) {
        this.selectedCharacter = selectedCharacter;
        this.highscore = highscore;
        this.coins = coins;
        this.noAds = noAds;
    }
}
