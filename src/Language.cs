/// <summary>
/// Each name is loaded as a Resources text file; English, being first, is the default.
/// </summary>
public enum Language
{
    English,
    Spanish,
    Korean,
    French
}
