/// <summary>
/// The input schemes: Accelerometer, SwipeController or Keyboard.
/// </summary>
public enum inputController
{
    Accelerometer,
    SwipeController,
    Keyboard
}
