using UnityEngine;

/// <summary>
/// Internal, so only code in this assembly can use these placements.
/// </summary>
internal enum CubeSpawnPosition
{
    AtPlayerPosition,
    AfterLast,
    AtSpawn,
}
