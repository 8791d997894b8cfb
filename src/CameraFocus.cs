using UnityEngine;

/// <summary>
/// On the game camera: the targets its CameraScrolling may follow; targets[0] is the player.
/// </summary>
public class CameraFocus : MonoBehaviour
{
    public Transform[] targets = new Transform[1];

    private CameraScrolling cameraScrolling;

    void Awake()
    {
        cameraScrolling = GetComponent<CameraScrolling>();
    }

    void Start()
    {
        restartTarget();
    }

    /// <summary>
    /// Points the camera at targets[0]; with none there the camera stops following.
    /// </summary>
    public void restartTarget()
    {
        if (cameraScrolling == null)
        {
            cameraScrolling = GetComponent<CameraScrolling>();
        }
        cameraScrolling.SetTarget(targets.Length > 0 ? targets[0] : null, false);
    }
}
