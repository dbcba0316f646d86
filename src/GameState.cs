/*
 * Phases of a run, from waiting through playing to dead, and the two scroll directions.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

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
