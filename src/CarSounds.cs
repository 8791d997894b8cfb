/*
 * Holds three audio clips that are set in the inspector; this class plays none of them itself.
 */
using UnityEngine;

public class CarSounds : MonoBehaviour {

	public AudioClip jumpCar;
	public AudioClip fallCar;
	public AudioClip runCar;
}
