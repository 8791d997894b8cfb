using UnityEngine;

/// <summary>
/// The level clock; GameManager.CountTime updates timer and timerText while timerInit is set.
/// </summary>
[System.Serializable]
public class TimerEntity
{
    public bool timerInit;
    public float timer;
    public float startTime;
    public string timerText = "00:00:00";

    /// <summary>
    /// Starts the clock again from now.
    /// </summary>
    public void ResetTimer()
    {
        startTime = Time.time;
        timer = 0;
        timerText = "00:00:00";
        timerInit = true;
    }
}
