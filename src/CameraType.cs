// Sent with the "FlipCamera" message; PlayerRunning and PlayerDriving send 0 for right, 1 for left.
public enum CameraType
{
    right,
    left,
    up
}
