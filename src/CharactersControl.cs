/*
 * Keeps the fixed catalogue of characters in a static list and the player's unlocked ids in an
 * instance list. The first instance to wake survives scene loads, fills the catalogue and checks
 * that ids and picker positions are unique and that picker positions run gap-free from zero,
 * throwing otherwise. The lookup methods scan the catalogue linearly and throw when nothing
 * matches. Unlocked ids are read from a binary file on enable, seeded with the default id when
 * empty, and written back whenever the app pauses or the component is disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class CharactersControl : MonoBehaviour {

    /// <summary>
    /// Appended to Application.persistentDataPath, so the leading slash acts as the path separator.
    /// </summary>
    private static readonly string FILE_PATH = "/CharactersData.dat";

    public const int NO_ADS_PURCHASE_ID = 38952;

    public static readonly int DEFAULT_CHARACTER_ID = 1;

    /// <summary>
    /// Each character stores one of these values, not its index; GetRarityIndexForCharacter maps a
    /// value back, so 5 becomes index 3.
    /// </summary>
    public static readonly int[] RARITY_UNLOCK_TABLES = { 1, 2, 3, 5 };
    /// <summary>
    /// Static, so it is shared by every instance; only the instance that survives Awake fills it.
    /// </summary>
    public static readonly List<Character> characters = new List<Character>();

    public const int ID_PUPPY = 10;
    public const int ID_KITTEN = 11;

    public const int ID_ZOMBIE = 27;
    public const int ID_SKELETON = 28;
    public const int ID_MUMMY = 29;
    public const int ID_COUNT_DRACULA = 30;

    public const int ID_ASTRONAUT = 31;

    public const int ID_FUPA_TROOPA = 21;

    /// <summary>
    /// Replaced wholesale by the loaded list in OnEnable, and this same list object is what gets
    /// saved.
    /// </summary>
    public List<int> unlockedCharactersIds = new List<int>();

    public static CharactersControl charactersControl;

    /// <summary>
    /// Picker positions need not follow id order: ids 24, 25 and 26 sit at positions 25, 24 and 23.
    /// Each call passes a lone null to the params parameter, which leaves jumpSounds itself null
    /// rather than an array holding null.
    /// </summary>
    void InitCharacters() {
        //Ducking characters
        characters.Add(new Character(1, 0, "DUCKLING", 150, RARITY_UNLOCK_TABLES[0], 8, null));
        characters.Add(new Character(2, 1, "PAPA DUCK", 150, RARITY_UNLOCK_TABLES[0], 11, null));
        characters.Add(new Character(3, 2, "FROG", 150, RARITY_UNLOCK_TABLES[0], 9, null));
        characters.Add(new Character(4, 3, "SNAIL", 150, RARITY_UNLOCK_TABLES[0], 10, null));
        characters.Add(new Character(5, 4, "STRANDED FISH", 150, RARITY_UNLOCK_TABLES[0], 15, null));
        characters.Add(new Character(6, 5, "TORTOISE", 150, RARITY_UNLOCK_TABLES[0], 16, null));
        characters.Add(new Character(7, 6, "FLEA", 150, RARITY_UNLOCK_TABLES[0], 13, null));
        characters.Add(new Character(8, 7, "KIWI", 150, RARITY_UNLOCK_TABLES[0], 21, null));
        characters.Add(new Character(9, 8, "SLOTH", 150, RARITY_UNLOCK_TABLES[0], 29, null));
        characters.Add(new Character(ID_PUPPY, 9, "PUPPY", 150, RARITY_UNLOCK_TABLES[3], 26, null));
        characters.Add(new Character(ID_KITTEN, 10, "KITTEN", 150, RARITY_UNLOCK_TABLES[3], 27, null));
        characters.Add(new Character(12, 11, "BUNNY", 150, RARITY_UNLOCK_TABLES[0], 12, null));
        characters.Add(new Character(13, 12, "EASTER BUNNY", 150, RARITY_UNLOCK_TABLES[0], 14, null));
        characters.Add(new Character(14, 13, "NOTORIOUS P.I.G.", 150, RARITY_UNLOCK_TABLES[1], 17, null));

        characters.Add(new Character(15, 14, "TWO PACK", 3000, RARITY_UNLOCK_TABLES[1], 2, null));
        characters.Add(new Character(16, 15, "ICE CUBE", 199, RARITY_UNLOCK_TABLES[1], 1, null));
        characters.Add(new Character(17, 16, "50 CENT", 150, RARITY_UNLOCK_TABLES[1], 3, null));
        characters.Add(new Character(18, 17, "DR. DRE", 99, RARITY_UNLOCK_TABLES[1], 0, null));
        characters.Add(new Character(19, 18, "PRE MALONE", 150, RARITY_UNLOCK_TABLES[1], 4, null));
        characters.Add(new Character(20, 19, "BEACH BUM", 150, RARITY_UNLOCK_TABLES[1], 5, null));
        characters.Add(new Character(ID_FUPA_TROOPA, 20, "FUPA TROOPA", 150, RARITY_UNLOCK_TABLES[3], 6, null));
        characters.Add(new Character(22, 21, "FELIX", 150, RARITY_UNLOCK_TABLES[0], 7, null));
        characters.Add(new Character(23, 22, "RHETT", 150, RARITY_UNLOCK_TABLES[0], 25, null));
        characters.Add(new Character(24, 25, "WICKED WIZARD", 150, RARITY_UNLOCK_TABLES[1], 18, null));
        characters.Add(new Character(25, 24, "FIREFIGHTER", 150, RARITY_UNLOCK_TABLES[1], 28, null));
        characters.Add(new Character(26, 23, "OFFICER IAN", 150, RARITY_UNLOCK_TABLES[1], 30, null));

        //Spooky Season characters
        characters.Add(new Character(ID_ZOMBIE, 26, "ZOMBIE", 150, RARITY_UNLOCK_TABLES[2], 22, null));
        characters.Add(new Character(ID_SKELETON, 27, "SKELETON", 150, RARITY_UNLOCK_TABLES[2], 23, null));
        characters.Add(new Character(ID_MUMMY, 28, "MUMMY", 150, RARITY_UNLOCK_TABLES[2], 24, null));
        characters.Add(new Character(ID_COUNT_DRACULA, 29, "COUNT DRACULA", 150, RARITY_UNLOCK_TABLES[2], 20, null));

        //Space Expedition
        characters.Add(new Character(ID_ASTRONAUT, 30, "ASTRONAUT", 150, RARITY_UNLOCK_TABLES[3], 19, null));

        // Both checks throw on failure, so a bad table entry surfaces as an exception during the
        // first Awake.
        ValidateCharactersIds();
        ValidateCharactersPickerPositions();
    }

    /// <summary>
    /// Ids are validated unique, so the first match is the only one; an unknown id throws instead
    /// of returning null.
    /// </summary>
    public Character GetCharacterForId(int id) {
        foreach(Character character in characters) {
            if(character.id == id) {
                return character;
            }
        }

        throw new Exception("Can't find a character with id " + id);
    }

    /// <summary>
    /// Positions are validated to be exactly 0 to Count-1, so any position in that range finds a
    /// character and any other throws.
    /// </summary>
    public Character GetCharacterOnPickerPosition(int position) {
        foreach(Character character in characters) {
            if(character.pickerPosition == position) {
                return character;
            }
        }

        throw new Exception("Can't find a character with picker position " + position);
    }

    /// <summary>
    /// Prefab positions are not validated, so if two characters shared one the earlier in the list
    /// would be returned; no match throws.
    /// </summary>
    public Character GetCharacterForPrefabPosition(int position) {
        foreach(Character character in characters) {
            if(character.prefabPosition == position) {
                return character;
            }
        }

        throw new Exception("Can't find a character with prefab position " + position);
    }

    /// <summary>
    /// Skipping ids already present keeps the list free of duplicates, so repeated unlocks change
    /// nothing.
    /// </summary>
    public void UnlockCharacterWithId(int id) {
        if(!IsCharacterUnlockedWithId(id)) {
            unlockedCharactersIds.Add(id);
        }
    }

    /// <summary>
    /// Returns the index whose table value equals the character's, e.g. a value of 2 gives index 1;
    /// a value not in the table throws.
    /// </summary>
    public int GetRarityIndexForCharacter(Character character) {
        for(int i = 0; i < RARITY_UNLOCK_TABLES.Length; i++) {
            if(character.rarityUnlockTable == RARITY_UNLOCK_TABLES[i]) {
                return i;
            }
        }

        throw new Exception("No rarity found for character with id: " + character.id);
    }

    public bool IsCharacterUnlockedWithId(int id) {
        return unlockedCharactersIds.Contains(id);
    }

    /// <summary>
    /// Compares every ordered pair, so each duplicated pair is recorded twice: an id used twice
    /// shows in the message as "5  5  ". All duplicates are gathered before the single throw.
    /// </summary>
    private void ValidateCharactersIds() {
        List<int> dupIds = new List<int>();
        for(int i = 0; i < characters.Count; i++) {
            for(int j = 0; j < characters.Count; j++) {
                if(i != j && characters[i].id == characters[j].id) {
                    dupIds.Add(characters[i].id);
                }
            }
        }

        if(dupIds.Count > 0) {
            string dupString = "Duplicate IDs for characters found, ids = ";
            foreach(int dupId in dupIds) {
                dupString += dupId + "  ";
            }

            throw new Exception(dupString);
        }
    }

    /// <summary>
    /// Uses the same pairwise scheme for picker positions, then confirms each position from 0 to
    /// Count-1 is taken. Unique positions plus no gaps mean the positions are exactly 0 to Count-1.
    /// </summary>
    private void ValidateCharactersPickerPositions() {
        List<int> dupIds = new List<int>();
        for(int i = 0; i < characters.Count; i++) {
            for(int j = 0; j < characters.Count; j++) {
                if(i != j && characters[i].pickerPosition == characters[j].pickerPosition) {
                    dupIds.Add(characters[i].pickerPosition);
                }
            }
        }

        if(dupIds.Count > 0) {
            string dupString = "Duplicate picker positions for characters found, positions = ";
            foreach(int dupId in dupIds) {
                dupString += dupId + "  ";
            }

            throw new Exception(dupString);
        }

        //Find gaps 
        for(int i = 0; i < characters.Count; i++) {
            // Reset for each position; it ends true only when the inner loop finishes without
            // finding a character at i, since a match sets it false and breaks.
            bool gapFound = false;
            foreach(Character character in characters) {
                if(character.pickerPosition == i) {
                    gapFound = false;
                    break;
                }else {
                    gapFound = true;
                }
            }

            if(gapFound) {
                throw new Exception("Gap found at picker position = " + i);
            }
        }
    }

    /// <summary>
    /// A second instance destroys its own game object without touching the catalogue, so entries
    /// are added only once.
    /// </summary>
    private void Awake() {
        if (charactersControl == null) {
            DontDestroyOnLoad(gameObject); //As long as the game is running the charactersControl has to exist
            charactersControl = this;
            InitCharacters();
        }else if (charactersControl != this) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A missing file leaves the current list as it is; an empty or truncated file makes
    /// Deserialize throw.
    /// </summary>
    private void OnEnable() {
        if (File.Exists(Application.persistentDataPath + FILE_PATH)) {
            //Preconditions, file has been serialized
            //Don't need to check if file is empty, because if file is empty or was not succesfully deleted
            //this game will try to deserialize characters data a second time, which will result in an exception being thrown
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Open(Application.persistentDataPath + FILE_PATH, FileMode.Open);
            CharactersData data = (CharactersData)bf.Deserialize(file);
            file.Close();

            unlockedCharactersIds = data.unlockedCharactersIds;
        }

        // Ensures the default character is unlocked on a first run or after an empty save, so a
        // fresh install ends with the list [1].
        if (unlockedCharactersIds.Count == 0) {
            UnlockCharacterWithId(DEFAULT_CHARACTER_ID);
        }
    }

    /// <summary>
    /// File.Create truncates any existing file, so each save fully replaces the previous one; only
    /// the pausing transition (true) writes.
    /// </summary>
    private void OnApplicationPause(bool pauseState) {
        if (pauseState) {
            //Serialization of characters data when app goes into out of focus state
            BinaryFormatter bf = new BinaryFormatter();
		    FileStream file = File.Create(Application.persistentDataPath + FILE_PATH);

		    CharactersData data = new CharactersData(unlockedCharactersIds);
            bf.Serialize(file, data);
            file.Close();
        }
    }

    private void OnDisable() {
        OnApplicationPause(true);
    }
}

/// <summary>
/// Wraps the list so the save is one object graph for BinaryFormatter; changing its fields can stop
/// existing save files from deserializing.
/// </summary>
[Serializable]
class CharactersData {
    //Has to be public and serializable in a way Binary Formatter can recognize, lists can't be serialized and pass this
    //class to the file stream
    public List<int> unlockedCharactersIds;

    public CharactersData(List<int> unlockedCharactersIds) {
        this.unlockedCharactersIds = unlockedCharactersIds;
    }
}
