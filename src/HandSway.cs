/// <summary>
/// Two sway sides, right and left, as named values.
/// </summary>
public enum HandSway
{
    right,
    left
}
