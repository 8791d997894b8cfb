// Stands in for 2D Toolkit's tk2dButton (a renderer): plain state; Host.Press sends its message.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public GameObject targetObject;
    public string messageName = string.Empty;
    public string messageParameter;

    public string buttonDownSprite = "button_down";
    public string buttonUpSprite = "button_up";
    public string buttonPressedSprite = "button_up";

    public AudioClip buttonDownSound;

    int buttonDownSpriteId = -1, buttonUpSpriteId = -1, buttonPressedSpriteId = -1;

    // Resolves the three sprite names into ids through the tk2dSprite on this object.
    public void UpdateSpriteIds()
    {
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        if (sprite == null)
        {
            return;
        }
        buttonDownSpriteId = buttonDownSprite != null && buttonDownSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonDownSprite) : -1;
        buttonUpSpriteId = buttonUpSprite != null && buttonUpSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonUpSprite) : -1;
        buttonPressedSpriteId = buttonPressedSprite != null && buttonPressedSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonPressedSprite) : -1;
    }
}
