/*
 * Generic base for the player's movement states. The type parameter gives each subclass T its own
 * static singleton. Instance finds an existing T in the scene or adds one to the object tagged
 * Player, then Init caches the PlayerController, AnimationManager and SoundsManager from the same
 * GameObject. Subclasses override only the virtual hooks they need, and the rest do nothing.
 * Shared helpers translate the player's y rotation (exactly 0 for right, anything else for left)
 * into SwipeDirection values or unit vectors, and place the shadow and effect sprites for the
 * current facing.
 */
using UnityEngine;

public abstract class IMovementBehavior<T> : MonoBehaviour where T : IMovementBehavior<T>
{
	   
	[HideInInspector]
	public AnimationManager animationManager;
	[HideInInspector]
	public PlayerController player;
	[HideInInspector]
	public SoundsManager soundsManager;
	
	/// <summary>
	/// The static is separate for each closed generic type, so PlayerClimb and PlayerCannon each
	/// hold their own instance.
	/// </summary>
	public static T instance;
	    
	
	public static T Instance
    {
        get
        {
            // Lookup order: the cached static first, then any T in the scene, and finally a new
            // component added to the Player-tagged object.
            if (IMovementBehavior<T>.instance == null)
            {
                IMovementBehavior<T>.instance = FindObjectOfType(typeof(T)) as T;
                if (IMovementBehavior<T>.instance == null)
                {
					IMovementBehavior<T>.instance = GameObject.FindGameObjectWithTag("Player").AddComponent<T>();
					if(IMovementBehavior<T>.instance == null) {
						Debug.LogError("Error getting the instance of: " + typeof(T));	
					}
                }
                
				
				// Init only reads components. If Awake already ran it during AddComponent, this
				// call just fetches the same references again.
				IMovementBehavior<T>.instance.Init();
            }

            return IMovementBehavior<T>.instance;
        }
    }
	
	/// <summary>
	/// All three components are read from this behaviour's own GameObject, so they must sit on the
	/// same object as the PlayerController.
	/// </summary>
	public void Init() {
		player = GetComponent<PlayerController>();
		animationManager = GetComponent<AnimationManager>();
		soundsManager = GetComponent<SoundsManager>();
	}
	
	void Awake()
	{
		// The first instance to wake claims the static; later copies keep running but are not
		// reachable through Instance.
		if (IMovementBehavior<T>.instance == null) {
			IMovementBehavior<T>.instance = this as T;
			IMovementBehavior<T>.instance.Init();
		}	
	}
	
	private void OnApplicationQuit() {
        // Clears the static on quit so it no longer refers to this component.
        IMovementBehavior<T>.instance = null;
	}
	
	/// <summary>
	/// Each empty virtual hook is a no-op for any subclass that does not override it.
	/// </summary>
	public virtual void move() {
		
	}
	public virtual void jump() {
		
	}
	public virtual void jumpTutorial() {
		
	}
	public virtual void longFall() {
		
	}
	public virtual void cannonFall() {
		
	}
	public virtual void verticalFall() {
		
	}
	public virtual void wallFall() {
		
	}
	public virtual void swingFall() {
		
	}
	
	public virtual void run() {
		
	}
	
	public virtual void die() {
	}
	public virtual void resetRun() {
	}
	public virtual void runFall() {
	}
	public virtual void noFall() {
	}
	public virtual void stop() {
	}
	public virtual void stopRun() {
		
	}
	public virtual void idle() {
		
	}
	
	public virtual void changeAngle(float angle, float forceJump) {
		
	}
	
	public virtual void changeAngle(float angle, float forceJump, bool side) {
		
	}
	
	public virtual void changeAngle(Vector3 direction, float angle) {
		
	}
	
	public virtual void applyGravuty(float angle, float forceJump, bool side, float time) {	
		
	}
	
	public virtual void changeHand(HandSway hand, Vector3 position) {
		
	}
	public virtual void changeDirection(SwipeDirection direction) {
	}
	
	public virtual void changeDirection() {
	}
	
	public virtual void normalFalling(){
	}
	
	public virtual void normalFalling2(){
	}
	
	public virtual void touchObject(GameObject touchObject){
		
	}
	
	public virtual void moveTo(GameObject target, float time){
		
	}
	
	public virtual void hit(){
	}
	
	public virtual void spawnJump() {
		
	}
	
	public virtual void finish() {
		
	}
	public virtual void stopInvokes() {
		
	}
	
	public virtual void simpleJump() {
		
	}
	
	public virtual void startSliding() {
		
	}
	
	/// <summary>
	/// The shadow goes to z = 5 times the facing x and the effect to z = -5 times it. Facing right
	/// gives shadow 5 and effect -5, and facing left swaps them. alpha changes only the shadow's
	/// transparency.
	/// </summary>
	public virtual void setEffectPosition(float alpha) {
		player.shadow.transform.localPosition = new Vector3(player.shadow.transform.localPosition.x, player.shadow.transform.localPosition.y, (playerVectorDirection().x * 5));
		player.effectAnimation.transform.localPosition = new Vector3(player.effectAnimation.transform.localPosition.x, player.effectAnimation.transform.localPosition.y, (playerVectorDirection().x * -5));
		player.shadow.color = new Color(player.shadow.color.r, player.shadow.color.g, player.shadow.color.b, alpha);
	}
	
	public virtual void changePlayerDirection(SwipeDirection direction) {
		// Right maps to y rotation 0 and Left to 180; any other value leaves the rotation
		// unchanged.
		switch(direction) {
			case SwipeDirection.Right:
				player.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
				break;
			case SwipeDirection.Left:
				player.gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
				break;
		}
	}
	
	/// <summary>
	/// The argument is the direction being left behind. Left makes the player move Right with
	/// lastDirection Left, and Right does the reverse. None clears both fields, and Up or Down
	/// change nothing.
	/// </summary>
	public virtual void changePlayerLastDirection(SwipeDirection direction) {
		switch(direction) {
			case SwipeDirection.Left:
				player.direction = SwipeDirection.Right;
				player.lastDirection = direction;
				break;
			case SwipeDirection.Right:
				player.direction = SwipeDirection.Left;
				player.lastDirection = direction;
				break;
			case SwipeDirection.None:
				player.direction = SwipeDirection.None;
				player.lastDirection = SwipeDirection.None;
				break;
		}
	}
	
	public virtual void resetDirection() {
		// Uses the same test as the other helpers: any y rotation other than exactly 0 counts as
		// left.
		if(player.transform.eulerAngles.y == 0) {
			player.direction = SwipeDirection.Right;
		}
		else {
			player.direction = SwipeDirection.Left;
		}
	}
	
	public Vector3 playerVectorDirection() {
		if(player.transform.eulerAngles.y != 0) {
			return Vector3.left;
		}
		return Vector3.right;
	}
	
	public SwipeDirection playerSwipeDirection() {
		if(player.transform.eulerAngles.y != 0) {
			return SwipeDirection.Left;
		}
		return SwipeDirection.Right;
	}
	
	/// <summary>
	/// Up, Down and any other unlisted direction fall back to Vector3.right.
	/// </summary>
	public Vector3 playerVectorDirection(SwipeDirection direction) {
		Vector3 playerdirection = Vector3.right;
		switch(direction) {
			case SwipeDirection.Right:
				playerdirection = Vector3.right;
				break;
			case SwipeDirection.Left:
				playerdirection = Vector3.left;
				break;	
			case SwipeDirection.None:
				playerdirection = Vector3.zero;
				break;
		}
		return playerdirection;
	}
}
