using UnityEngine;

/// <summary>
/// On "Gallery": shows the gallery's pictures one at a time. Paging wraps around as HelpManager's
/// does.
/// </summary>
public class GalleryManager : MonoBehaviour
{
    public tk2dSprite sprite;
    // Sprite ids of the pictures, in order.
    public int[] pictures = new int[0];

    private int currentPicture;

    void Start()
    {
        currentPicture = 0;
        showPicture();
    }

    public void Next()
    {
        if (currentPicture < pictures.Length - 1)
        {
            currentPicture++;
        }
        else
        {
            currentPicture = 0;
        }
        showPicture();
    }

    public void Back()
    {
        if (currentPicture > 0)
        {
            currentPicture--;
        }
        else
        {
            currentPicture = pictures.Length - 1;
        }
        showPicture();
    }

    /// <summary>
    /// Leaves the gallery for the main menu.
    /// </summary>
    public void Quit()
    {
        GameManager GM = GameObject.Find("GameManager").GetComponent<GameManager>();
        GM.ChangeLevel("PreHome");
    }

    private void showPicture()
    {
        if (pictures.Length > 0)
        {
            sprite.spriteId = pictures[currentPicture];
        }
    }
}
