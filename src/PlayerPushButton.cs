using UnityEngine;

public class PlayerPushButton : MonoBehaviour {

	public 	PushButton[] buttons;
	public GameObject door;
	public AudioSource sound;
	
	/// <summary>
	/// Opens only when no button is released; with an empty array the door opens at once. Each call that
	/// succeeds moves the door up another 300 units.
	/// </summary>
	public bool openDoor(){
		foreach (PushButton button in buttons) {
			if(button.state == ButtonState.release){return false;}
		}
		if(sound){sound.Play();}
		iTween.MoveAdd(door.gameObject, Vector3.up * 300, 2);
		return true;
	}

}
