using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level being played.
/// </summary>
[System.Serializable]
public class LevelEntity
{
    public LogrosEntity currentLevel;
    // Index into GameManager.logros (scene index - 5).
    public int levelIndex;
    public int coins;
    public int health = 3;
    public bool playerDamage;
    // Places of the coins collected so far, the earlier runs' included.
    public List<Vector3> coinsDonePos = new List<Vector3>();
    public GameObject david;
}
