/*
 * Rotates the object about z by -velocity degrees every physics step unless stop is set.
 */
using UnityEngine;

public class PlayerCarWheel : MonoBehaviour {

	public bool stop;
	public float velocity = 7;

	void FixedUpdate () {
		if(!stop){
			transform.Rotate(new Vector3(0,0,-velocity));
		}
	}
}
