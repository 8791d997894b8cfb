/*
 * Plays the cutscene tied to the level being entered, then hands over to GameManager's
 * LoadingLevel coroutine. Awake maps CasualDataEntity.levelTo to a movie name and two localized
 * verse texts, and hides the skip button. Start either leaves at once for PreHome when levelTo is
 * "Video", or places the skip button and shows it. playVideo hides all on-screen text, plays the
 * movie full screen, then turns on the loading screen and starts loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Video : MonoBehaviour {
	private GameManager gm;
	public tk2dTextMesh skipTittle,messageTittle,messageRefTittle;
	public tk2dButton skipButton;
	public Camera cameraVideo;
	
	private string cinematicName;
	private static Dictionary<string, int> ck;
	
	void Awake () 
	{
		cinematicName = string.Empty;
		
		// A levelTo with no matching case keeps cinematicName empty and leaves both message texts
		// as set in the scene.
		switch(CasualDataEntity.levelTo)
		{
			case "Level1_1":
				cinematicName = "Cinematica1";
				messageTittle.text = LanguageManager.GetText("Versicle1");
				messageRefTittle.text = LanguageManager.GetText("Versicle1Ref");
				break;
			case "Level1_4":
				cinematicName = "Cinematica2";
				messageTittle.text = LanguageManager.GetText("Versicle2");
				messageRefTittle.text = LanguageManager.GetText("Versicle2Ref");
				break;
			case "Level2_4":
				cinematicName = "Cinematica3";
				messageTittle.text = LanguageManager.GetText("Versicle3");
				messageRefTittle.text = LanguageManager.GetText("Versicle3Ref");
				break;
			case "Level3_4":
				cinematicName = "Cinematica4";
				messageTittle.text = LanguageManager.GetText("Versicle4");
				messageRefTittle.text = LanguageManager.GetText("Versicle4Ref");
				break;
			case "Level4_4":
				cinematicName = "Cinematica5";
				messageTittle.text = LanguageManager.GetText("Versicle5");
				messageRefTittle.text = LanguageManager.GetText("Versicle5Ref");
				break;
			case "Level5_4":
				cinematicName = "Cinematica6";
				messageTittle.text = LanguageManager.GetText("Versicle6");
				messageRefTittle.text = LanguageManager.GetText("Versicle6Ref");
				break;
		}
		
		// Stays hidden until Start has moved it into place.
		skipButton.gameObject.SetActive(false);
		skipTittle.text		= LanguageManager.GetText("Skip");
		
		messageTittle.wordWrapWidth = 60000;
		
		messageTittle.Commit();
		messageRefTittle.Commit();
	}
	
	void Start () 
	{
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		if(CasualDataEntity.levelTo == "Video")
		{
			gm.ChangeLevel("PreHome");
			return;
		}
		
		// Screen coordinates start at the bottom-left, so the button sits 7/8 across and 1/8 up.
		// For example, on a 1280-wide screen, 1280 − 1280/8 = 1120 in integer maths.
		skipButton.transform.position = new Vector3(cameraVideo.ScreenToWorldPoint((Screen.width-Screen.width/8) * Vector3.right).x,
													cameraVideo.ScreenToWorldPoint((Screen.height/8) * Vector3.up).y, 
													skipButton.gameObject.transform.position.z);
		
		skipButton.gameObject.SetActive(true);
	}
	
	public IEnumerator playVideo () 
	{
		skipButton.renderer.enabled = false;
		skipTittle.renderer.enabled = false;
		messageTittle.renderer.enabled = false;
		messageRefTittle.renderer.enabled = false;
		
		// The movie is loaded by file name, so the extension is added here.
		cinematicName = cinematicName + ".mp4";
		
		// CancelOnInput lets a touch end the movie early.
		Handheld.PlayFullScreenMovie(cinematicName, Color.black, FullScreenMovieControlMode.CancelOnInput);

		yield return new WaitForEndOfFrame();
		
		// For Level1_1, levelTo is left unchanged when loading starts. Every other cutscene sets
		// levelTo to "Home" first.
		if(CasualDataEntity.levelTo.Equals("Level1_1"))
        {
            gm.loadingScreen.gameObject.SetActive(true);
            gm.StartCoroutine("LoadingLevel");
            yield break;
        }
            

		CasualDataEntity.levelTo = "Home";

        gm.loadingScreen.gameObject.SetActive(true);
		gm.StartCoroutine("LoadingLevel");
	}
	
	
	
	/// <summary>
	/// Loads build scene 1 only after the current frame has finished.
	/// </summary>
	private IEnumerator Change() 
	{
		yield return new WaitForEndOfFrame();
		Application.LoadLevel(1);
	}
}
