// Stands in for 2D Toolkit's tk2dStaticSpriteBatcher (a renderer): plain state, only named as a field type.
using UnityEngine;

public class tk2dStaticSpriteBatcher : MonoBehaviour
{
}
