using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Implicit values 0, 1, 2; reordering changes any serialized integers.
/// </summary>
public enum GameState
{
    WaitingToStart,
    Playing,
    Dead,
}

internal enum ScrollDirection
{
    LEFT,
    RIGHT,
}
