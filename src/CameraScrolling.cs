using UnityEngine;

/// <summary>
/// On the game camera "CamaraJuego": follows its target with springiness, looking ahead to the
/// side that the "FlipCamera" message names. HUD turns it on and off.
/// </summary>
public class CameraScrolling : MonoBehaviour
{
    // Followed by the camera; null stops it where it is.
    public Transform target;
    // How fast the camera closes on its goal; 0 holds it still.
    public float springiness = 4.0f;
    // How far ahead of the target the camera looks, to the side it faces (or above it, for up).
    public float lookAhead = 150.0f;
    public CameraType side = CameraType.right;

    /// <summary>
    /// Looks ahead to this side from now on (0 right, 1 left, 2 up).
    /// </summary>
    public void FlipCamera(CameraType newSide)
    {
        side = newSide;
    }

    /// <summary>
    /// Where the camera heads: the target moved by lookAhead to the side, at the camera's own depth.
    /// </summary>
    public Vector3 GetGoalPosition()
    {
        Vector3 goal = target.position;
        switch (side)
        {
            case CameraType.right:
                goal.x += lookAhead;
                break;
            case CameraType.left:
                goal.x -= lookAhead;
                break;
            case CameraType.up:
                goal.y += lookAhead;
                break;
        }
        goal.z = transform.position.z;
        return goal;
    }

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        transform.position = Vector3.Lerp(transform.position, GetGoalPosition(), springiness * Time.deltaTime);
    }
}
