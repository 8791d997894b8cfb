// Small working replacement of iTween's iTweenPath: a named list of nodes.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    // Paths by name; the game only clears it, so the stand-in registers none.
    public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };

    public int nodeCount
    {
        get { return nodes.Count; }
    }
}
