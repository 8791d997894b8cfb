/*
 * Shows an in-level tutorial hint. Show stops time, hides the HUD, fills the panel from the
 * "Tutorial" key and slides it in. Close restarts time and slides it out, and hide restores the
 * HUD half a second later.
 */
using UnityEngine;

public class HintsManager : MonoBehaviour
{
    public tk2dTextMesh text;
    public tk2dSprite sprite;
    public Transform HelpHint;
    public int currentHint;

    private CultureForSprites cfs;
    public static HintsManager instance = null;

    /// <summary>
    /// Same lazy lookup as GameManager.Instance, under the name "TutorialHint".
    /// </summary>
    public static HintsManager Instance
    {
        get
        {
            if (instance == null)
            {
                try
                {
                    instance = GameObject.Find("TutorialHint").GetComponent<HintsManager>();
                }
                catch
                {
                }
                if (instance == null)
                {
                    instance = new GameObject("TutorialHint").AddComponent<HintsManager>();
                }
            }
            return instance;
        }
    }

    void OnApplicationQuit()
    {
        instance = null;
    }

    // Use this for initialization
    void Start()
    {
        currentHint = 0;
    }

    /// <summary>
    /// imageNumber is not used; text and sprite are both chosen by the "Tutorial" + helpCode key.
    /// A bare manager (no lesson panel in the scene) shows nothing and leaves the play going.
    /// </summary>
    public void Show(int helpCode, int imageNumber)
    {
        if (HelpHint == null) return;
        currentHint = helpCode;
        HUD.instance.ActivateHud(false);
        // Play stays stopped until Close sets timeScale back to 1.
        Time.timeScale = 0;

        text.text=LanguageManager.GetText("Tutorial" + currentHint);
        sprite.SetSprite("Tutorial"+currentHint);
        text.Commit();
        
        // ignoretimescale lets the panel move while timeScale is 0.
        iTween.MoveTo(HelpHint.gameObject, iTween.Hash("y", 1050, "time",0.65f,"ignoretimescale",true));
        PlayerController.Instance.startTutorial(currentHint);
    }
    public void startTutorial()
    {
        PlayerController.Instance.startTutorial(currentHint);
    }

    public void Close()
    {
        // Time runs again before the panel slides out, so this tween needs no ignoretimescale.
        Time.timeScale = 1;
        PlayerManager.Instance.stopPlayer(true);
        iTween.MoveTo(HelpHint.gameObject, iTween.Hash("y", -1000, "time", .6f));
        
        // hide runs before the 0.6 s slide finishes. Its CancelInvoke also drops any other pending
        // Invoke on this component.
        Invoke("hide",0.5f);
    }

    public void hide()
    {
        CancelInvoke();
        HUD.instance.ActivateHud(true);
    }
}
