/*
 * Shows how many coins have been collected in one world. When a scene loads, it sums the
 * coinsObtain counts of four entries in GameManager's logros, chosen by level, and writes the
 * total into this object's tk2d text mesh.
 */
using UnityEngine;

public class CoinsLevelCount : MonoBehaviour
{
    public int level;

    void OnLevelWasLoaded()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        int count = 0;

        // Level n reads entries 4(n−1) to 4n−1. For example, level 3 sums entries 8, 9, 10 and 11.
        // Any level outside 1–5 leaves the count at 0.
        switch (level)
        {
            case 1:
                for (int i = 0; i < 4; i++)
                {
                    count += gm.logros[i].coinsObtain.Count;
                }
                break;
            case 2:
                for (int i = 4; i < 8; i++)
                {
                    count += gm.logros[i].coinsObtain.Count;
                }
                break;
            case 3:
                for (int i = 8; i < 12; i++)
                {
                    count += gm.logros[i].coinsObtain.Count;
                }
                break;
            case 4:
                for (int i = 12; i < 16; i++)
                {
                    count += gm.logros[i].coinsObtain.Count;
                }
                break;
            case 5:
                for (int i = 16; i < 20; i++)
                {
                    count += gm.logros[i].coinsObtain.Count;
                }
                break;
        }

        tk2dTextMesh text = this.gameObject.GetComponent<tk2dTextMesh>();
        text.text = count.ToString();
        // Commit rebuilds the text mesh so the new text actually appears.
        text.Commit(); 
    }
}
