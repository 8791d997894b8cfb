/*
 * Keeps the attached GameObject alive across scene loads.
 */
using UnityEngine;

public class HomePath:MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
