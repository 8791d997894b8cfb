/*
 * Raises its object in a fixed, timed series of iTween MoveAdd steps, starting 11 s after Start.
 * Each step schedules the next with Invoke. restartSandBox cancels the chain and the current
 * tween, then after 5 s replays only the last two rises.
 */
using UnityEngine;

public class SandBoss: MonoBehaviour 
{	
	void Start ()
	{
		Invoke("moveDelegate1", 11);
		
	}
	
	void moveDelegate1()
	{
		iTween.MoveAdd(this.gameObject, Vector3.up * 700, 5);
		Invoke("moveDelegate2", 5);
	}	
	
	void moveDelegate2()
	{
		iTween.MoveAdd(this.gameObject, Vector3.up * 400, 5);
		// The 11 s delay outlasts the 5 s tween, leaving a 6 s pause before the next rise.
		Invoke("moveDelegate3", 11);
	}
	
	
	void moveDelegate3()
	{
		iTween.MoveAdd(this.gameObject, Vector3.up * 2700, 16);
		// 23 s against a 16 s tween gives a 7 s pause.
		Invoke("moveDelegate4", 23);
	}	
	
	void moveDelegate4()
	{
		iTween.MoveAdd(this.gameObject, Vector3.up * 4100, 15);
		Invoke("moveDelegate5", 15);
	}		
	
	void moveDelegate5()
	{
		iTween.MoveAdd(this.gameObject, Vector3.up * 1100, 6);
		Invoke("moveDelegate6", 6);
	}		
	
	void moveDelegate6()
	{
		iTween.MoveAdd(this.gameObject, Vector3.up * 700, 4);
		Invoke("moveDelegate7", 4);
	}	
	
	void moveDelegate7()
	{
		iTween.MoveAdd(this.gameObject, Vector3.up * 1200, 6);
	}
	
	public void restartSandBox()
	{
		CancelInvoke();
		iTween.Stop(this.gameObject);
		Invoke("moveDelegate8", 5);
	}	
	
	void moveDelegate8()
	{
		iTween.MoveAdd(this.gameObject, Vector3.up * 700, 4);
		Invoke("moveDelegate9", 4);
	}		
	
	void moveDelegate9()
	{
		iTween.MoveAdd(this.gameObject, Vector3.up * 1200, 6);
	}		
}
