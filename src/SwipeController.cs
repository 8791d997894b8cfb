/*
 * Turns single-finger touches into swipe directions for the PlayerController. Update records where
 * a touch starts; on release it measures the angle and distance to the end point. Short swipes
 * become None, and longer ones are sorted into Right, Up, Left or Down by comparing the angle with
 * touchAngle. After tutorial sets checkTutorial, a coroutine buffers touch points in batches of
 * eight and counts circular gestures until resistance reaches zero, then calls
 * player.stopTutorial. Instance adds a new component to the Player-tagged object whenever its
 * static is still null; nothing else in the class sets that static.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class SwipeController : IInputController {
	public static SwipeController instance = null;
	
	public static SwipeController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindGameObjectWithTag("Player").AddComponent<SwipeController>();
            }

            return instance;
        }
    }
	
	private void OnApplicationQuit() {
		instance = null;
	}
	
	
	List <Vector3> points = new List<Vector3>();
	public SwipeDirection direction;
	public float maxDistanceZone = 20f;
	private Vector2 startPosition;
	private Vector2 lastPosition;
	private float distance = 0.0001f;
	private float angle;
	private float touchAngle = 30f;
	private PlayerController player;
	private bool checkTutorial;
	public int resistance = 1;
	private int resistanceTemp;
	
	// Use this for initialization
	void Start () {
		direction = SwipeDirection.Right;
		player = GetComponent<PlayerController>();
	}
	
	public override void tutorial() {
		checkTutorial = true;
	}
	
	public IEnumerator isCircleTouches() {
		while(checkTutorial) {
			if(Input.touchCount == 1 ) {
				Touch t = Input.touches[0];
					
				switch(t.phase) {
					case TouchPhase.Began:
					   	points.Add(t.position);
						break;
					case TouchPhase.Moved:
						// When eight points are buffered, they are tested and discarded, and the
						// current point then starts the next batch.
						if(points.Count == 8) {
							if(isCircle()) {
								// resistance counts the circles still needed; with the default of
								// 1, a single circle ends the loop.
								resistance = resistance - 1;
								if(resistance <= 0) {
									checkTutorial = false;
								}
							}
							points.Clear();
						}
							
						points.Add(t.position);							
						break;
					case TouchPhase.Ended:
						points.Clear();
						break;
					case TouchPhase.Canceled:
						points.Clear();
						break;
				}
			}
			yield return null;
		}
		// If checkTutorial is already false when the coroutine starts, the loop is skipped and
		// this runs at once.
		player.stopTutorial();
	}
	
	void Update () {
		if (Input.touchCount == 1){
			Touch t = Input.touches[0];
			
			switch(t.phase) {
				case TouchPhase.Began:
				startPosition = t.position;
				break;
				case TouchPhase.Ended:
				lastPosition = t.position;
				// Atan2 gives degrees in -180..180 from the positive x axis, so 0 is right and 90
				// is up.
				angle = Mathf.Atan2(lastPosition.y-startPosition.y,lastPosition.x-startPosition.x)*180/Mathf.PI;
				distance = Vector3.Distance(startPosition, lastPosition);
				
				// Swipes shorter than maxDistanceZone (20 by default) count as a tap and send
				// None.
				if(maxDistanceZone > distance){
					direction = SwipeDirection.None;
					updateDirection();
					return;
				}
				
				// With touchAngle 30: 10 degrees is Right, 90 Up, 170 Left and -90 Down. An angle
				// exactly on a boundary, such as 30, matches no range; the previous direction is
				// kept and still sent.
				if(angle > -touchAngle && angle < touchAngle)
					direction = SwipeDirection.Right;
				else if(angle > touchAngle && angle < (180-touchAngle))
					direction = SwipeDirection.Up;
				else if(angle > (180-touchAngle) || angle < -(180-touchAngle))
					direction = SwipeDirection.Left;
				else if(angle > -(180-touchAngle) && angle < -touchAngle)
					direction = SwipeDirection.Down;
				
				updateDirection();
				break;
			}
		}
	}
	
	void updateDirection(){
		player.changeDirection(direction);
	}
	
	public void changeAngle(float newAngle) {
		touchAngle = newAngle;
	}
	
	public float getAngle() {
		return angle;
	}
	
	/// <summary>
	/// Checks that the turning sense stays the same. It takes every second point, computes the
	/// heading from the previous sampled point, and requires those headings to keep falling or keep
	/// rising. With eight points, indices 0, 2, 4 and 6 give three headings: the first two fix the
	/// sense and the third must continue it.
	/// </summary>
	private bool isCircle(){
		int index = 0;
		int states = 0;
		float angle1;
		float angle2 = 0f;
			
		SwipeDirection lastDirection = SwipeDirection.None;	
		Vector3 lastPoint = Vector3.zero;
		
		foreach(Vector3 point in points) {
			if(index%2 == 0) {
				// A zero vector means no point has been sampled yet, so a point exactly at the
				// screen origin is also taken as the first.
				if(lastPoint == Vector3.zero) {
					lastPoint = point;
					index++;
					continue;
				}
				angle1 = Mathf.Atan2(point.y - lastPoint.y,point.x-lastPoint.x)*180/Mathf.PI;
				
				// The first pair of headings sets the sense: a drop in heading is labelled Right,
				// a rise Left.
				if(lastDirection == SwipeDirection.None && angle2 != 0f) {
					if(angle2 > angle1) {
						lastDirection = SwipeDirection.Right;
					}
					else {
						lastDirection = SwipeDirection.Left;
					}
				}
				
				if(angle2 != 0f && lastDirection == SwipeDirection.Right) {
					if(angle2 < angle1)	{
						return false;
					}
				}
				else if(lastDirection == SwipeDirection.Left) {
					if(angle2 > angle1) {
						return false;
					}
				}
				
				angle2 = angle1;
				lastPoint = point;
			}
			index++;
			
		}
		
		return true;
	}
}
