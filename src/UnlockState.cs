/*
 * Three unlock stages, from waiting, through in progress, to done.
 */
using UnityEngine;

public enum UnlockState
{
    WaitingToUnlock,
    Unlocking,
    Unlocked,
}
