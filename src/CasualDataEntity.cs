using UnityEngine;

/// <summary>
/// State kept across scene loads.
/// </summary>
public static class CasualDataEntity
{
    // Scene being loaded or played.
    public static string levelTo = string.Empty;
    // Last checkpoint reached in this level; zero means none.
    public static Vector3 checkpointPosition = Vector3.zero;
    // Entry of HelpManager.ayudas that the TutorialWindow scene shows.
    public static int helpToShow;
    // Set once a level has loaded, so GameManager counts its time.
    public static bool activateCounter;
    public static HelpManager hm;
    public static GalleryManager gallery;

    public static void CasualDataEntityInit()
    {
        levelTo = string.Empty;
        checkpointPosition = Vector3.zero;
        helpToShow = 0;
        activateCounter = false;
        hm = null;
        gallery = null;
    }
}
