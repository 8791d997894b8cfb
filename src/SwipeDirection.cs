/// <summary>
/// The player's heading; footsteps play only while it is Right or Left.
/// </summary>
public enum SwipeDirection
{
    None,
    Right,
    Left,
    Up,
    Down,
    Accelerometer
}
