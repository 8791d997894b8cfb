/*
 * Holds two integers set on the component, one named score.
 */
using UnityEngine;

public class SomeOtherValues : MonoBehaviour
{
    public int integer;
    public int score;
}
