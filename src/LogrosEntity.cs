using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Progress of one level, kept in GameManager.logros and saved by GameManager.SaveGame.
/// </summary>
[System.Serializable]
public class LogrosEntity
{
    // Places (z = 0) of the coins collected in this level.
    public List<Vector3> coinsObtain = new List<Vector3>();
    // Unlocked.
    public bool isActiveLevel;
    // Best time in seconds; 0 means none yet.
    public float tiempo;
    public bool tutorialActive;
}
