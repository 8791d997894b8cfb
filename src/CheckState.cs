/*
 * Switches a tk2d button between an on look and an off look. ChangeState sets the sprite id and
 * the button's down, up and pressed sprite names together, then calls UpdateSpriteIds so the
 * button picks up the new names. Start and Update are empty.
 */
using UnityEngine;

public class CheckState : MonoBehaviour {

    // Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ChangeState(bool state)
    {

        bool option2 = true;
        

        // Both components must be on this same GameObject, because the assignments below use them
        // without a null check.
        tk2dButton but = this.GetComponent<tk2dButton>();
        tk2dSprite sprite = this.GetComponent<tk2dSprite>();
        switch (state)
        {
            case false:

                sprite.spriteId = 13;
                but.buttonDownSprite = "butt_off";
                but.buttonUpSprite = "butt_off";
                but.buttonPressedSprite = "butt_off";
                but.UpdateSpriteIds();

                break;       
            default:
                if (state == option2)
                {

                    sprite.spriteId = 14;
                    but.buttonDownSprite = "butt_on";
                    but.buttonUpSprite = "butt_on";
                    but.buttonPressedSprite = "butt_on";
                    but.UpdateSpriteIds();

                }
                break;
        }
    
    }
}
