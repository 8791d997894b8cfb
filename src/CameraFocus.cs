using UnityEngine;

/// <summary>
/// On the game camera: the targets its CameraScrolling may follow; targets[0] is the player.
/// </summary>
public class CameraFocus : MonoBehaviour
{
    public Transform[] targets = new Transform[1];

    void Start()
    {
        restartTarget();
    }

    /// <summary>
    /// Points the camera at targets[0]; with none there the camera stops following.
    /// </summary>
    public void restartTarget()
    {
        GetComponent<CameraScrolling>().target = targets[0];
    }
}
