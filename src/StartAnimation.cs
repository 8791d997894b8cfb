/*
 * Plays the assigned Animation once, delay seconds after this object starts.
 */
using UnityEngine;

public class StartAnimation : MonoBehaviour {
	public float delay;
	public Animation animationObject;
	// Use this for initialization
	void Start () {
		Invoke ("StartAnimationDelay", delay);
	}
	
	void StartAnimationDelay () {
		animationObject.Play();
	}
}
