/*
 * Puts the localized text for keyString into this object's tk2d text mesh at Start, and again each
 * time Change is called.
 */
using UnityEngine;

public class CultureForSprites : MonoBehaviour {

	public string keyString;

	private tk2dTextMesh font;
	
	// Use this for initialization
	void Start () 
	{
		font = this.gameObject.GetComponent<tk2dTextMesh>();
        font.text = LanguageManager.GetText(keyString);
        font.Commit();
	
	}

    public void Change()
    {
        // Relies on font having been fetched in Start.
        font.text = LanguageManager.GetText(keyString);
        font.Commit();
    }
}
