/*
 * Holds one playable character's fixed data: a unique id, its slot in the picker, display name,
 * cost, rarity table value, prefab slot and optional jump sound names, marked serializable so
 * saved game data can store it.
 */
using UnityEngine;

[System.Serializable]
public class Character {
    public int id;
    public int pickerPosition;
    public string name;
    public int cost;
    public int rarityUnlockTable;
    public string[] jumpSounds;

    public int prefabPosition;

    public Character(int id, int pickerPosition, string name, int cost, int rarityUnlockTable, int prefabPosition, params string[] jumpSounds) {
        this.id = id;
        this.pickerPosition = pickerPosition;
        this.name = name;
        this.cost = cost;
        this.rarityUnlockTable = rarityUnlockTable;
        this.prefabPosition = prefabPosition;
        this.jumpSounds = jumpSounds;
    }
}
