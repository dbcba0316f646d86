using UnityEngine;

/// <summary>
/// An instance of this class represents a power up that the player can obtain.
/// </summary>
public class PowerUp
{
    public int index = -1; // The index in the array of power up gameObjects
    public GameObject prefab;

    public PowerUp(int index, GameObject prefab)
    {
        this.index = index;
        this.prefab = prefab;
    }
}
