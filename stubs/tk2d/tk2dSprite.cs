// Stands in for 2D Toolkit's tk2dSprite (a renderer): plain state, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    // Sprite ids handed out per name, shared by every sprite (one placeholder collection).
    // They start at 1000 so that they never meet the small ids the game sets directly.
    static readonly Dictionary<string, int> idsByName = new Dictionary<string, int>();
    static int nextId = 1000;

    public int spriteId;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public int GetSpriteIdByName(string name)
    {
        lock (idsByName)
        {
            int id;
            if (!idsByName.TryGetValue(name ?? string.Empty, out id))
            {
                id = nextId++;
                idsByName[name ?? string.Empty] = id;
            }
            return id;
        }
    }

    public void SetSprite(string spriteName)
    {
        spriteId = GetSpriteIdByName(spriteName);
    }
}
