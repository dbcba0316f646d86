using UnityEngine;

/// <summary>
/// Implicit values 0, 1, 2; reordering changes any serialized integers.
/// </summary>
public enum UnlockState
{
    WaitingToUnlock,
    Unlocking,
    Unlocked,
}
