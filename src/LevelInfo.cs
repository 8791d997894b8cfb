/*
 * Fills a level info panel. On start it totals the coins collected over every entry in the game
 * manager's list. ActivateInfo shows a level's sprite, name and world name and one coin object per
 * coin gained, and DeactivateInfo hides them again.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{

    public string worldName = string.Empty;
    public Transform world;

    public tk2dTextMesh tWorld;
    public tk2dTextMesh tLevel;
    public tk2dTextMesh tCoins;

    public GameObject[] coins;

    private GameManager gm;

    // Use this for initialization
    void Start()
    {
        // The game manager is found by object name, and the total is computed once.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        int total = 0, i = 0;
        for (; i < gm.logros.Count; i++)
        {
            total += gm.logros[i].coinsObtain.Count;
        }

        tCoins.text = total.ToString();
        tCoins.Commit();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ActivateInfo(string levelName)
    {
        tk2dSprite mySprite = world.gameObject.GetComponent<tk2dSprite>();

        mySprite.spriteId = mySprite.GetSpriteIdByName(levelName);

        Radical.ActivateChildren(this);

        tLevel.text = levelName;
        tLevel.Commit();

        tWorld.text = worldName;
        tWorld.Commit();

        int act = gm.GetCoinsInLevel(levelName);
        // One coin object is activated per coin gained, so coins needs at least that many entries.
        for (int i = 0; i < act; i++)
        {
            coins[i].SetActive(true);
        }

    }
    public void DeactivateInfo()
    {
        Radical.DeactivateChildren(this);
        // Hides the first three coin objects.
        for (int i = 0; i < 3; i++)
        {
            coins[i].SetActive(false);
        }
    }


}
