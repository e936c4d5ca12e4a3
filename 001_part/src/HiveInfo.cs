using UnityEngine;

/// <summary>
/// Serializable so that a component field of this type shows as one Inspector group.
/// </summary>
[System.Serializable]
public class HiveInfo {

    //these are all the spawn triggers that have been spread around the hive area.
    public HiveSpawnTrigger[] spawnTriggers;
    //these are all the spawn areas spread around for pickups.
    public Transform[] pickUpSpawns;
    //the range of numbers for infestation levels.
    public Vector2 infestedCount;
}
