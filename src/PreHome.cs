/*
 * Sets up the title menu scene. Start unpauses audio, localizes the menu labels, parks and hides
 * the player, collects every tk2d button, applies the saved music and sound settings, and builds a
 * background GUITexture that fills the screen height. setAudioBK and setFX can be called again
 * later to toggle music and button sounds and swap the toggle sprites.
 */
using UnityEngine;
using System.Collections;

public class PreHome : MonoBehaviour {
	public tk2dTextMesh playButton;
	public tk2dTextMesh optionsButton;
	public tk2dTextMesh galleryButton;
	public tk2dTextMesh creditsButton;
	public tk2dTextMesh optionsTittle;
	public tk2dTextMesh galleryTittle; 
	public tk2dTextMesh musicTittle;
	public tk2dTextMesh fbxTittle;
	public tk2dTextMesh languageTittle;
    public AudioSource musicBK;
    public Texture2D background;
    public tk2dSprite buttonMusic;
    public tk2dSprite buttonFX;
	
	public static PreHome instance;
	public static PreHome Instance {
		get {
			// Looks for a scene object named PreHome first, and creates one only if none is found.
			if (instance == null) {
				try {
					instance = GameObject.Find("PreHome").GetComponent<PreHome>();
				} catch {}
			
				if (instance == null)
					instance = new GameObject("PreHome").AddComponent<PreHome>();
			}
			return instance;
		} 
	}
	
	private void OnApplicationQuit() 
	{
		instance = null;
	}

    private AudioSource buttonAS;
    private tk2dButton[] buttons;

    private float widthRatio;

    /// <summary>
    /// Reference size the background is laid out for; Start scales it to the real screen height.
    /// </summary>
    private float orgWidth = 2400;
    private float orgHeight = 1200;

    // Use this for initialization
	void Start () 
	{
        // Scale from the 1200-unit reference height to the screen. For example, a 1080-pixel-high
        // screen gives 0.9.
        widthRatio = Screen.height / orgHeight;

		AudioListener.pause = false;
		HUD.Instance.unenabled(false);
		translateTittles();
		
		PlayerController player = PlayerController.Instance;
		player.gameObject.transform.position = new Vector3(-3000, 0, 0);
		player.gameObject.SetActive(false);

		// Collected once here. setFX walks this array, so it has to be started after this line.
		buttons = GameObject.FindObjectsOfType(typeof(tk2dButton)) as tk2dButton[];

        setAudioBK(GameManager.Instance.isMusicActive());
        // setFX is a coroutine because it may wait for buttons to get their AudioSource.
        StartCoroutine(setFX(GameManager.Instance.isFXActive()));

        GameObject background = new GameObject();
        
        // Extra width of the scaled background beyond the screen. The inset starts at minus half
        // of it, so the image is centred and both sides are cropped equally. For example, on
        // 1920×1080: 2400×0.9 = 2160, 2160 − 1920 = 240, so x starts at −120.
        float difScreen = (orgWidth * widthRatio) - Screen.width;
        Rect bgPosition = new Rect(-difScreen / 2, 0, orgWidth * widthRatio, Screen.height);

        background.AddComponent(typeof(GUITexture));
        background.guiTexture.pixelInset = bgPosition;
        background.guiTexture.texture = this.background;
        
        background.transform.position = new Vector3(0,0,24);
        // With zero x and y scale, the GUITexture's on-screen size comes only from the pixel
        // inset.
        background.transform.localScale = new Vector3(0, 0, 1);
        background.name = "Background";
	}
	
	public void translateTittles() 
	{
		playButton.text 		= LanguageManager.GetText("Play");
		optionsButton.text 		= LanguageManager.GetText("Options");
		optionsTittle.text 		= LanguageManager.GetText("Options");
		creditsButton.text 		= LanguageManager.GetText("Credits");
		galleryButton.text 		= LanguageManager.GetText("Gallery");
		galleryTittle.text 		= LanguageManager.GetText("Gallery");
		musicTittle.text 		= LanguageManager.GetText("Music");
		fbxTittle.text 			= LanguageManager.GetText("SFX");
		languageTittle.text 	= LanguageManager.GetText("Language");
		
		// Each text mesh must be committed to show its new text.
		playButton.Commit();
		optionsButton.Commit();
		optionsTittle.Commit();
		creditsButton.Commit();
		galleryButton.Commit();
		galleryTittle.Commit();
		musicTittle.Commit();
		fbxTittle.Commit();
		languageTittle.Commit();
	}

    /// <summary>
    /// Pause rather than Stop, so music resumes where it left off when turned back on.
    /// </summary>
    public void setAudioBK(bool state)
    {
        if (state)
        {
            musicBK.Play();
            buttonMusic.SetSprite("butt_on");
        }
        else
        {
            musicBK.Pause();
            buttonMusic.SetSprite("butt_off");
        }
    }

    /// <summary>
    /// Only buttons with a down sound are changed. For each one, it waits in one-second steps until
    /// the button has an AudioSource, then sets the volume to 1 or 0. The toggle sprite changes
    /// only after every such button is handled.
    /// </summary>
    public IEnumerator setFX(bool state)
    {
        if (state)
        {
            foreach (tk2dButton but in buttons)
            {
                if (but.buttonDownSound)
                {
                    // Unity's bool conversion on components is false while the AudioSource is
                    // missing.
                    while (!but.audio)
                    {
                        yield return new WaitForSeconds(1);
                    }
                    but.audio.volume = 1; 
                }
            }

            buttonFX.SetSprite("butt_on");
        }
        else
        {
            foreach (tk2dButton but in buttons)
            {
                if (but.buttonDownSound)
                {
                    while (!but.audio)
                    {
                        yield return new WaitForSeconds(1);
                    }
                    but.audio.volume = 0; 
                }
            }

            buttonFX.SetSprite("butt_off");
        }
        yield return 0;
    }
}
