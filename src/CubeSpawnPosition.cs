/*
 * Defines three placement options, visible only inside this assembly.
 */
using UnityEngine;

internal enum CubeSpawnPosition
{
    AtPlayerPosition,
    AfterLast,
    AtSpawn,
}
