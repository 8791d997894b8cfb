/*
 * Shows one help entry, chosen by CasualDataEntity.helpToShow, as a loop of text keys and sprites.
 * Next and Back wrap at either end, and Skip loads the entry's levelAfter scene.
 */
using UnityEngine;

/// <summary>
/// texto and imagenId are read at the same index, so imagenId needs at least as many entries as
/// texto.
/// </summary>
[System.Serializable]
public class HelpContent
{
    public string[] texto;
    public int[] imagenId;
    public string levelAfter;
}

public class HelpManager : MonoBehaviour
{
    public HelpContent[] ayudas;
    public tk2dTextMesh text;
    public tk2dSprite sprite;
    public tk2dTextMesh back;
    public tk2dTextMesh next;

    private int currentId;
    private int currentText;
    private int currentImage;
    private CultureForSprites cfs;
	// Use this for initialization
	void Start () {
        currentId = CasualDataEntity.helpToShow;
        currentText = 0;

        cfs = GameObject.Find("Texto").GetComponent<CultureForSprites>();
        cfs.keyString = ayudas[currentId].texto[currentText];
        sprite.spriteId = ayudas[currentId].imagenId[currentText];
	}

    void Update()
    {
    }

    public void Next()
    {
        // With three texts, Next from index 2 wraps to 0, and Back from 0 goes to 2.
        if (currentText < ayudas[currentId].texto.Length - 1)
        {
            currentText++;
        }
        else
        {
            currentText=0;
        }
        cfs.keyString = ayudas[currentId].texto[currentText];
        
        // keyString must be set before Change so the new key is the one shown.
        cfs.Change();

        sprite.spriteId = ayudas[currentId].imagenId[currentText];
    }

    public void Back()
    {
        if(currentText>0)
        {
            currentText--;
        }
        else
        {
            currentText = ayudas[currentId].texto.Length-1;
        }
        cfs.keyString = ayudas[currentId].texto[currentText];
        cfs.Change();
        sprite.spriteId = ayudas[currentId].imagenId[currentText];
    }

    public void Skip()
    {
        // Looks the manager up by object name rather than through GameManager.Instance.
        GameManager GM = GameObject.Find("GameManager").GetComponent<GameManager>();
        GM.ChangeLevel(ayudas[currentId].levelAfter);

    }
}
