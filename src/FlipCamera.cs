/*
 * One-shot trigger that sends FlipCamera with left, right or up to whatever collider enters it,
 * checked in that order, and then deactivates itself.
 */
using UnityEngine;

public class FlipCamera : MonoBehaviour {
	
	public bool right;
	public bool up;
	
	public bool left = true;

	void OnTriggerEnter (Collider col)
	{
		// left defaults to true, so right and up take effect only when left is unchecked.
		if(left)
		{
			col.SendMessage("FlipCamera", CameraType.left, SendMessageOptions.DontRequireReceiver);
		}
		else if(right)
		{
			col.SendMessage("FlipCamera", CameraType.right, SendMessageOptions.DontRequireReceiver);
		}
		else if(up)
		{
			col.SendMessage("FlipCamera", CameraType.up, SendMessageOptions.DontRequireReceiver);
		}

        gameObject.SetActive(false);
	}
	
	void OnDrawGizmos () 
	{
	}
}
