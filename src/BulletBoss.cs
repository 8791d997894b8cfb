/*
 * Deactivates the bullet's game object as soon as it collides with anything.
 */
using UnityEngine;

public class BulletBoss : MonoBehaviour {
	
	void OnCollisionEnter(Collision other)
    {
        gameObject.SetActive(false);
    }
}
