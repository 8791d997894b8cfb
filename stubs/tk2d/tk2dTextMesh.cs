// Stands in for 2D Toolkit's tk2dTextMesh (a renderer): plain state, nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public int wordWrapWidth;

    // tk2d rebuilds the mesh here; nothing is drawn in the stand-in.
    public void Commit()
    {
    }
}
