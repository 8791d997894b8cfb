/*
 * Lets touch gestures shift a pushable block or, when rotate is set, topple a wall. touchedObject
 * enables the script, stores the push direction and gives a block a Rigidbody; Update then
 * collects touch points that hit layer 18, and each eight-point gesture accepted by isCircle uses
 * up one unit of resistance. At zero a wall starts falling and a block starts moving, and
 * FixedUpdate carries either motion out.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerTriggerPushObjects : MonoBehaviour {
	bool isTouched;
	bool isFalling;
	bool isMoving;
	bool isTouching;
	int resistanceTemp;
	/// <summary>
	/// Bitmask selecting only layer 18, so the touch raycast ignores every other layer.
	/// </summary>
	int layerPush = 1<<18;
	RaycastHit hit;

	Vector3 startPosition;
	public AudioSource sound;
	public tk2dSpriteAnimator smokeAnimation;
	public tk2dSprite arrows;
	Vector3 moveDirection;
	public float distance = 20;
	public float fallingVelocity = 10;
	public int resistance =2;
	float speedArrow = 250;
	public bool right = true;
	public bool rotate;
	List<Vector3> points = new List<Vector3>();
	PlayerController player ;
	Camera gameCamera;

	Rigidbody rb;

	public bool detectedBorder = true;

	void Start () {
		enabled =false;
		player = PlayerController.Instance;
		gameCamera = GameObject.Find("CamaraJuego").GetComponent<Camera>();
		if(right){
			speedArrow = -speedArrow;
			arrows.scale = new Vector3(Mathf.Abs(arrows.scale.x), arrows.scale.y, 1);
		}
		else{
			arrows.scale = new Vector3(-Mathf.Abs(arrows.scale.x), arrows.scale.y, 1);
		}
	}


	void FixedUpdate () {
		if(isFalling){
			transform.Rotate(new Vector3(0,0,-fallingVelocity));
			// eulerAngles.z wraps within 0 to 360, so the first step from 0 gives 350 at
			// fallingVelocity 10, and the fall ends at 270 or below.
			if(transform.eulerAngles.z <= 270){
				finishFalling();
			}
		}
		if(isMoving){
			// The block advances 150 units per second only while nothing lies within 120 units
			// ahead and the player pushes; a hit while pushing with detectedBorder set freezes it.
			if(!Physics.Raycast(transform.position,moveDirection,120) && player.isPushing){
				if(!sound.isPlaying)
					sound.Play();
				gameObject.transform.Translate(moveDirection*150*Time.deltaTime);
			}else if(player.isPushing && detectedBorder){
				unTouchable();
			}
		}

		// Once the player stops pushing, finalMovingObjects refills resistance and, without a
		// touch down, stops the move.
		if(isTouched && !player.isPushing){
			finalMovingObjects();
		}
	}

	void Update () {
		if(player.isPushing && !isFalling){
			touchObject(1f);
		}else{
			touchObject(0f);
		}

		if(isTouched){
			arrows.transform.Rotate(new Vector3(0,0,speedArrow*Time.deltaTime));
			if(Input.touchCount > 0){
				Touch touch = Input.touches[0];
				Ray ray = gameCamera.ScreenPointToRay(touch.position);

				if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerPush)){
					touchObject(1f);

					switch (touch.phase){
					case TouchPhase.Began:
						isTouching = true;
						points.Add(touch.position);
						break;
					case TouchPhase.Moved:
						if(rotate){
							// Eight points form one gesture: isCircle judges it, the list is
							// cleared, and the current point is added afterwards so it starts the
							// next gesture.
							if(points.Count == 8){
								if(isCircle()){
									if(!smokeAnimation.Playing)
										smokeAnimation.Play();
									resistance--;
									if(resistance <= 0){
										fallingWall();
									}
								}
								deletePoints();
							}
							points.Add(touch.position);
						}else{
							if(points.Count == 8){
								if(isCircle()){
									if(!smokeAnimation.Playing)
										smokeAnimation.Play();
									resistance--;
									if(resistance <= 0){
										movingObject();
									}
								}
								deletePoints();
							}
							points.Add(touch.position);
						}
						break;
					case TouchPhase.Ended:
						isTouching = false;
						points.Clear();
						break;
					case TouchPhase.Canceled:
						isTouching = false;
						points.Clear();
						break;
					default:
						break;
				}

				}
			}
		}
	}

	public void touchObject(float alpha){
		arrows.color = new Color(arrows.color.r,arrows.color.g,arrows.color.b,alpha);

	}

	public void touchedObject(Vector3 dir){
		isTouched = true;
		moveDirection = dir;
		enabled = true;
		resistanceTemp = resistance;
		if(!rotate)
			activeRigibody();
	}

	void activeRigibody(){
		if(rb == null){
			rb = gameObject.AddComponent<Rigidbody>();
			// Only vertical movement stays free; the block's horizontal motion comes from
			// Translate in FixedUpdate.
			rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
			rb.Sleep();
		}else{
			rb.Sleep();
		}
	}

	/// <summary>
	/// Called by PushButton when the block lands on it; unlike stopCube it also puts the player
	/// into idle.
	/// </summary>
	public void deactivateCube(){
		if(rb != null){
			Destroy(rb);
		}
		if(!rotate){
			Movement.Instance.idle();
			hideArrows();
			isTouching = false;
			isMoving = false;
			isTouched = false;
			
			hideArrows();
			enabled = false;
		}
	}
	public void stopCube(){
		if(rb != null){
			Destroy(rb);
		}
		if(!rotate){
			hideArrows();
			isTouching = false;
			isMoving = false;
			isTouched = false;
			
			hideArrows();
			enabled = false;
		}
	}

	/// <summary>
	/// Uses points 0, 2, 4 and 6, taking the angle of each step from the previous used point; the
	/// first two angles fix the turning sense and the third must keep it, so 90, 45, 10 passes and
	/// 90, 45, 60 fails.
	/// </summary>
	bool isCircle(){

		int i = 0;
		float lastAngle = 0f;
		float angle;
		SwipeDirection myswipeDirection = SwipeDirection.None;
		Vector3 v3T = Vector3.zero;
		foreach(Vector3 p in points){
			if(i%2 == 0){
				if(v3T == Vector3.zero){
					v3T = p;
				}else{
					angle = Mathf.Atan2(p.y - v3T.y, p.x - v3T.x) * 180 / Mathf.PI;
					if(myswipeDirection == SwipeDirection.None && lastAngle != 0){
						if(lastAngle > angle){
							myswipeDirection = SwipeDirection.Right;
						}else{
							myswipeDirection = SwipeDirection.Left;
						}
					}
					if(lastAngle != 0){
						if(myswipeDirection == SwipeDirection.Right){
							if(lastAngle < angle){
								return false;
							}
						}else if(myswipeDirection == SwipeDirection.Left){
							if(lastAngle > angle){
								return false;
							}
						}
					}

					lastAngle = angle;

					v3T = p;
				}
			}
			i++;
		}
		return true;
	}

	void deletePoints(){
		points.Clear();
	}

	/// <summary>
	/// After one second finalMovingObjects stops the move unless a touch is still down.
	/// </summary>
	void movingObject(){
		isMoving = true;
		Invoke("finalMovingObjects",1f);
	}

	bool isTouchingPlayer(){
		return true;
	}
	void finalMovingObjects(){
		if(!isTouching){
			isMoving = false;
			arrows.color = new Color(arrows.color.r,arrows.color.g,arrows.color.b,0f);
		}
		resistance = resistanceTemp;
	}
	
	public void hideArrows(){
		arrows.color = new Color(arrows.color.r,arrows.color.g,arrows.color.b,0f);
		isTouched = false;
		isMoving = false;
	}

	/// <summary>
	/// Makes the block kinematic without gravity and moves it to layer 0, outside the touch
	/// raycast's mask, then fades its audio to silence over 0.3 seconds.
	/// </summary>
	void unTouchable(){
		rb.useGravity = false;
		rb.isKinematic = true;
		arrows.color = new Color(arrows.color.r,arrows.color.g,arrows.color.b,0f);
		isTouched = false;
		isMoving = false;
		Movement.instance.restoreRun();
		gameObject.layer = 0;
		gameObject.tag = "Aux";
		enabled = false;

		iTween.AudioTo(gameObject,0f,0f,0.3f);
	}

	void fallingWall(){
		gameObject.layer = 0;
		arrows.color = new Color(arrows.color.r,arrows.color.g,arrows.color.b,0f);
		isTouched = false;
		isFalling = true;
		Invoke("fallingWallDelegate",0.2f);
	}

	void fallingWallDelegate(){
		if(sound)
		sound.Play();
	}
	void finishFalling(){
		iTween.AudioTo(gameObject,0f,0f,0.2f);
		arrows.color = new Color(arrows.color.r,arrows.color.g,arrows.color.b,0f);
		isFalling = false;
		Movement.Instance.restoreRun();
		enabled = false;
	}
}
