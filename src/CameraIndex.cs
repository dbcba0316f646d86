/*
 * Enumerates three camera slots, whose integer values run from zero to two.
 */
using UnityEngine;

public enum CameraIndex
{
    GAME_CAMERA,
    CHARACTERS_CAMERA,
    UNLOCK_CHARACTER_CAMERA,
}
