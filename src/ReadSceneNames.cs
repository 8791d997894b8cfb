using UnityEngine;

/// <summary>
/// The build list's scene names, set in the scene on the GameManager object; scenes[i] is the
/// scene with build index i.
/// </summary>
public class ReadSceneNames : MonoBehaviour
{
    public string[] scenes;

    public static ReadSceneNames instance = null;

    /// <summary>
    /// The component on the "GameManager" object, or null when there is none.
    /// </summary>
    public static ReadSceneNames Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameManager = GameObject.Find("GameManager");
                if (gameManager)
                {
                    instance = gameManager.GetComponent<ReadSceneNames>();
                }
            }
            return instance;
        }
    }

    void OnApplicationQuit()
    {
        instance = null;
    }

    /// <summary>
    /// Build index of the scene called name, or -1 when the list has no such scene.
    /// </summary>
    public int findScene(string name)
    {
        return System.Array.IndexOf(scenes, name);
    }
}
