using UnityEngine;

/// <summary>
/// Base of the player's input controllers (swipes, keyboard, accelerometer). PlayerController
/// keeps one of them enabled at a time and hands its input on as a SwipeDirection.
/// </summary>
public abstract class IInputController : MonoBehaviour
{
    /// <summary>
    /// Called while a lesson waits for this controller's own gesture; each controller overrides it.
    /// </summary>
    public virtual void tutorial()
    {
    }

    /// <summary>
    /// The opposite way: Left and Right swap, Up and Down swap; None (and Accelerometer) stay.
    /// </summary>
    public SwipeDirection opDirection(SwipeDirection direction)
    {
        switch (direction)
        {
            case SwipeDirection.Left:
                return SwipeDirection.Right;
            case SwipeDirection.Right:
                return SwipeDirection.Left;
            case SwipeDirection.Up:
                return SwipeDirection.Down;
            case SwipeDirection.Down:
                return SwipeDirection.Up;
        }
        return direction;
    }
}
