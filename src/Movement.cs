/*
 * Routes player input and level events to a set of movement and attack behaviors, and uses their
 * enabled flags as the player's current state. Most public methods call resetMovements to disable
 * every movement behavior, then enable one or two and call into them. jump, move and idle instead
 * read those flags to decide what an input means. The component is found lazily through Instance,
 * and Start must run before any public method, because every behavior field is null until then.
 */
using UnityEngine;

public class Movement : MonoBehaviour {
	#region Logics
	/// <summary>
	/// Cached behavior singletons, filled in Start. Their enabled flags are the shared state that
	/// every method below reads or rewrites.
	/// </summary>
	private IMovementBehavior<PlayerRunning> playerRunning;
	private IMovementBehavior<PlayerJumping> playerJumping;
	private IMovementBehavior<PlayerWallSlide> playerWallSlide;
	private IMovementBehavior<PlayerSliding> playerSliding;
	private IMovementBehavior<PlayerClimb> playerClimb;
	private IMovementBehavior<PlayerDamage> playerDamage;
	private IMovementBehavior<PlayerHandrail> playerHandrail;
	private IMovementBehavior<PlayerFly> playerFly;
	private IMovementBehavior<PlayerCannon> playerCannon;
	private IMovementBehavior<PlayerRope> playerRope;
	private IMovementBehavior<PlayerPush> playerPush;
	private IMovementBehavior<PlayerDriving> playerDriving;
	private IMovementBehavior<PlayerSki> playerSki;
	private IMovementBehavior<PlayerBigJump> playerBigJump;
	private IMovementBehavior<PlayerSwingPendulum> playerSwingPendulum;
	private IPlayerAttack<AirAttack> airAttack;
	private IPlayerAttack<SimpleAttack> attack;
	#endregion

	#region Singleton
	/// <summary>
	/// Filled on first access to Instance by looking up a GameObject named "Player" and taking its
	/// Movement component. Instance stays null if either is missing.
	/// </summary>
	public static Movement instance = null;
	public static Movement Instance{
		get{
			if(instance == null){
				GameObject player = (GameObject) GameObject.Find("Player");
				if(player){
					instance = player.GetComponent<Movement>();
				}
			}
			return instance;
		}
	}
	/// <summary>
	/// Clearing the cached reference makes the next Instance access do a fresh lookup.
	/// </summary>
	void OnApplicationQuit(){
		instance = null;
	}
	#endregion

	#region Metodos
	void Start () {
		playerRunning = IMovementBehavior<PlayerRunning>.Instance;
		playerJumping = IMovementBehavior<PlayerJumping>.Instance;
		playerWallSlide = IMovementBehavior<PlayerWallSlide>.Instance;
		playerSliding = IMovementBehavior<PlayerSliding>.Instance;
		playerClimb = IMovementBehavior<PlayerClimb>.Instance;
		playerDamage = IMovementBehavior<PlayerDamage>.Instance;
		playerHandrail = IMovementBehavior<PlayerHandrail>.Instance;
		playerFly = IMovementBehavior<PlayerFly>.Instance;
		playerCannon = IMovementBehavior<PlayerCannon>.Instance;
		playerRope = IMovementBehavior<PlayerRope>.Instance;
		playerPush = IMovementBehavior<PlayerPush>.Instance;
		playerDriving = IMovementBehavior<PlayerDriving>.Instance;
		playerSki = IMovementBehavior<PlayerSki>.Instance;
		playerBigJump = IMovementBehavior<PlayerBigJump>.Instance;
		playerSwingPendulum = IMovementBehavior<PlayerSwingPendulum>.Instance;
		airAttack = IPlayerAttack<AirAttack>.Instance;
		attack = IPlayerAttack<SimpleAttack>.Instance;
		// The game starts with every movement behavior disabled, so no state is active until an
		// event method enables one.
		resetMovements();
	}

	/// <summary>
	/// Stops pending invokes on the running behavior only, then sets all fifteen movement flags to
	/// false. The two attack behaviors are not touched.
	/// </summary>
	public void resetMovements(){
		playerRunning.stopInvokes();
		playerRunning.enabled =
			playerJumping.enabled = 
				playerWallSlide.enabled =
					playerSliding.enabled =
						playerClimb.enabled =
							playerDamage.enabled =
								playerHandrail.enabled =
									playerFly.enabled =
										playerCannon.enabled =
											playerRope.enabled =
												playerPush.enabled =
													playerDriving.enabled =
														playerSki.enabled =
															playerBigJump.enabled =
																playerSwingPendulum.enabled = false;
	}

	/* RUN */
	public void jump(){
		// Execution continues after the wall jump. PlayerWallSlide.jump ends in wallFall or
		// verticalFall when it acts, and both enable jumping, so the check further down then
		// returns.
		if(playerWallSlide.enabled){
			playerWallSlide.jump();
		}
		// While climbing or in a cannon, jump input is ignored.
		if(playerClimb.enabled || playerCannon.enabled){return;}
		// Pusher
		if(playerPush.enabled){
			// A push jump also starts an ordinary jump with running and jumping both enabled,
			// without resetting the push flag.
			playerPush.jump();
			playerJumping.enabled = true;
			playerRunning.enabled = true;
			playerJumping.jump();
			playerRunning.jump();
		}
		// Driving
		if(playerDriving.enabled){
			playerDriving.jump();
		}
		// Danio
		if(playerDamage.enabled){
			// In the damage state, jump is consumed here and nothing below runs.
			playerDamage.jump();
			return;
		}
		// Rope jump
		else if(playerRope.enabled){
			playerRope.jump();
			playerRunning.enabled = true;
			playerJumping.enabled = true;
			playerJumping.jump();
			playerRunning.jump();
			return;
		}
		// Sliding
		if(playerSliding.enabled){
			playerSliding.jump();
			return;
		}
		// Already airborne, so a second jump does nothing.
		if(playerJumping.enabled){return;}
		// A plain jump starts only from the running state. Jumping is enabled before its jump is
		// called.
		if(playerRunning.enabled){
			playerJumping.enabled = true;
			playerJumping.jump();
			playerRunning.jump();
		}
	}
	/// <summary>
	/// Forces a clean state first, so the tutorial jump works from any state.
	/// </summary>
	public void jumpTutorial() {
		resetMovements();
		playerRunning.enabled =
			playerJumping.enabled = true;
		playerJumping.jump();
		playerRunning.jumpTutorial();
	}
	public void specialJump(){
		// No resetMovements here, so other behaviors keep their flags. Running is turned off and
		// its invokes are stopped before the simple jump.
		playerRunning.enabled = false;
		playerRunning.stopInvokes();
		playerJumping.enabled = true;
		playerJumping.simpleJump();
	}
	
	public void finalCarJump(){
		// Does not reset and does not check that running is enabled before calling its jump.
		playerJumping.enabled = true;
		playerJumping.jump();
		playerRunning.jump();
	}

	public void move(){
		// The push direction changes before the state check. Push is not in the list below, so a
		// non-airborne push then falls through to resetMovements and becomes running.
		if(playerPush.enabled){
			playerPush.changeDirection();
		}
		// In any of these states, move input is ignored.
		if(playerCannon.enabled ||
		   playerClimb.enabled ||
		   playerSliding.enabled ||
		   playerRope.enabled ||
		   playerHandrail.enabled ||
		   playerDamage.enabled ||
		   playerClimb.enabled ||
		   playerDriving.enabled ||
		   playerSki.enabled
		   ){return;}
		// During a wall slide, move acts as a jump off the wall.
		if(playerWallSlide.enabled){playerWallSlide.jump();return;}
		// On the ground, move always switches to a fresh running state.
		if(!playerJumping.enabled){
			resetMovements();
			playerRunning.enabled = true;
			playerRunning.move();
		}
	}

	public void stop(){
		// runFall must be called before resetMovements clears the driving flag that this check
		// reads.
		if(playerDriving.enabled){
			playerDriving.runFall();
		}
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.stop();
	}

	public void forceStop(){
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.spawnJump();
	}

	/// <summary>
	/// The two false assignments repeat what resetMovements already did. Only running ends up
	/// enabled.
	/// </summary>
	public void run(){
		resetMovements();
		playerJumping.enabled = 
			playerSliding.enabled = false;
		playerRunning.enabled = true;
		playerRunning.run();
	}

	public void restoreRun(){
		// Skiing is left untouched by this restore.
		if(playerSki.enabled){
			return;
		}
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.resetRun();
		playerRunning.move();
	}

	public void stopeRun(){
		// Leaves every flag false, including running, after telling running and jumping to stop.
		resetMovements();
		playerRunning.stopRun();
		playerJumping.stopRun();
	}

	public void restoreRun2(){
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.noFall();
	}

	public void restoreRun3(){
		resetMovements();
		playerRunning.enabled = true;
	}

	public void restoreRun4(){
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.resetRun();
	}

	public void fallSlide(){
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.startSliding();
	}
	public void slide(){
		// A slide can start only from running on the ground. Otherwise this does nothing.
		if(playerRunning.enabled && !playerJumping.enabled){
			resetMovements();
			playerSliding.enabled = true;
			playerSliding.move();
		}
	}
	public void slideTutorial(){
		if(playerRunning.enabled && !playerJumping.enabled){
			resetMovements();
			playerSliding.enabled = true;
			playerSliding.jumpTutorial();
		} else {
			// When the player is not running on the ground, falls back to a bare running state.
			// restoreRun3 resets again.
			resetMovements();
			restoreRun3();
		}
	}

	public void climb(){
		resetMovements();
		playerClimb.enabled = true;
		playerClimb.move();
	}

	public void wallSlide(){
		resetMovements();
		playerWallSlide.enabled = true;
		playerWallSlide.move();
	}

	public void push(GameObject pushObject){
		resetMovements();
		playerPush.enabled = true;
		// The touched object is set before move, so move works on that object.
		playerPush.touchObject(pushObject);
		playerPush.move();
	}

	public void drive(){
		// Re-fetches the singleton and skips resetMovements, so other flags stay as they were. The
		// direction comes from the driving behavior's own swipe reading.
		playerDriving = IMovementBehavior<PlayerDriving>.Instance;
		playerDriving.enabled = true;
		playerDriving.changeDirection(playerDriving.playerSwipeDirection());
		playerDriving.move();
	}
	public void swingPendulum(){
		resetMovements();
		playerSwingPendulum.enabled = true;
		playerSwingPendulum.move();
	}
	public void checkpoint(){
		// Same order as stop: the driving fall runs while its flag is still set, then the player
		// respawns through spawnJump.
		if(playerDriving.enabled){
			playerDriving.runFall();
		}
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.spawnJump();
	}

	// Cuando el jugador suelta el touch
	public void idle(){
		// Sliding is stopped and the push direction changes before the state check, even when the
		// check below returns.
		if(playerSliding.enabled){
			playerSliding.stop();
		}
		if(playerPush.enabled){
			playerPush.changeDirection();
		}
		// In these states, the player keeps moving after release. Otherwise the player goes to a
		// stopped running state.
		if(playerJumping.enabled ||
		   playerDriving.enabled ||
		   playerCannon.enabled ||
		   playerWallSlide.enabled ||
		   playerSwingPendulum.enabled ||
		   playerFly.enabled ||
		   playerRope.enabled
		   ){return;}
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.stop();
	}
	public void hit(){
		resetMovements();
		playerDamage.enabled = true;
		playerDamage.move();
	}
	public void hitAir(){
		// Hits only reach the fly behavior while it is active.
		if(playerFly.enabled){
			playerFly.hit();
		}
	}

	public void die(){
		// While driving, death only idles the car and leaves every flag unchanged.
		if(playerDriving.enabled){
			playerDriving.idle();
		} else {
			resetMovements();
			playerDamage.enabled = true;
			playerDamage.die();
		}
	}

	public void handrail(HandSway hand, Vector3 position){
		resetMovements();
		playerHandrail.enabled = true;
		playerHandrail.changeHand(hand, position);
		playerHandrail.move();
	}

	// For bubble hoop
	public void fly(float velocity, float gravity, bool side, float time){
		resetMovements();
		playerFly.enabled = true;
		// Arguments are passed gravity first, then velocity, the reverse of this method's own
		// parameter order.
		playerFly.applyGravuty(gravity,velocity,side,time);
		playerFly.move();
	}
	public void finalFly(){
		// Ignored unless flying. fly.jump runs after resetMovements has already cleared the flags.
		if(!playerFly.enabled){return;}
		resetMovements();
		playerFly.jump();
		playerFly.enabled =false;
		playerJumping.enabled = true;
		playerJumping.longFall();
	}
	public void finalFlyVertical(){
		if(!playerFly.enabled){return;}
		resetMovements();
		playerFly.jump();
		playerFly.enabled =false;
		playerJumping.enabled = true;
		playerJumping.verticalFall();
	}

	public void cannon(float angle, float jumpForce){
		resetMovements();
		// No move call here: the cannon only receives the angle and force. PlayerCannonTrigger
		// passes its parent's z rotation in degrees.
		playerCannon.enabled = true;
		playerCannon.changeAngle(angle, jumpForce);
	}

	public void finalCannon(){
		resetMovements();
		// Cannon stays enabled alongside jumping, so jump() and move() keep ignoring input during
		// the cannon fall.
		playerCannon.enabled = true;
		playerJumping.enabled = true;
		playerJumping.cannonFall();
	}

	public void normalFalling(){
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.normalFalling();
	}
	public void normalfall(){
		// No reset, so this adds jumping on top of whatever state is active. stopNormalFall clears
		// only that flag.
		playerJumping.enabled = true;
		playerJumping.noFall();
	}
	public void stopNormalFall(){
		playerJumping.enabled = false;
	}
	public void fall(){
		resetMovements();
		playerJumping.enabled = true;
		playerJumping.runFall();
	}
	public void verticalFall(){
		// The pendulum is released while its flag is still set. resetMovements would otherwise
		// hide that state.
		if(playerSwingPendulum.enabled){
			playerSwingPendulum.verticalFall();
		}
		resetMovements();
		playerJumping.enabled = true;
		playerJumping.verticalFall();
	}
	public void spawnJump(){
		if(playerSwingPendulum.enabled){
			playerSwingPendulum.verticalFall();
		}
		resetMovements();
		playerJumping.enabled = true;
		playerJumping.spawnJump();
	}
	public void finish(){
		resetMovements();
		playerJumping.enabled = true;
		playerJumping.finish();
	}
	public void finishDelegate(){
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.finish();
	}

	public void swingFall(){
		resetMovements();
		// Handrail stays enabled with jumping. This blocks move() and playerAirAttack during the
		// swing fall.
		playerHandrail.enabled = true;
		playerJumping.enabled = true;
		playerJumping.swingFall();
	}
	public void wallFall(){
		resetMovements();
		playerJumping.enabled = true;
		playerJumping.wallFall();
	}

	public void rope(float angle, float velocity){
		resetMovements();
		playerRope.enabled = true;
		playerRope.changeAngle(angle, velocity);
		playerRope.move();
	}
	public void ropeJump(){
		resetMovements();
		// Running jumps before jumping here, the reverse of the order in jump().
		playerRunning.enabled = true;
		playerRunning.jump();
		playerJumping.enabled = true;
		playerJumping.jump();
	}

	// Rope en el bigJump
	public void bigJumpFall2(){
		resetMovements();
		playerRunning.enabled = true;
		playerRunning.jump();
		playerJumping.enabled = true;
		playerJumping.swingFall();
	}

	// Movimientos de la moto
	public void startCar(SwipeDirection direction){
		resetMovements();
		// resetMovements left the driving flag false, and this method does not set it, unlike
		// drive.
		playerDriving.changeDirection(direction);
		playerDriving.move();
	}
	public void startSki(SwipeDirection direction){
		resetMovements();
		playerSki.enabled = true;
		playerSki.changeDirection(direction);
		playerSki.move();
	}

	public void finalCar(){
		// finalCar, finalCar2, stopSki, changeSki and finalSki call their behavior without
		// checking or changing any flag.
		playerDriving.stop();
	}
	public void finalCar2(){
		playerDriving.runFall();
	}

	public void stopSki(){
		playerSki.stop();
	}

	public void changeSki(){
		playerSki.changeDirection();
	}

	public void finalSki(){
		playerSki.jump();
	}

	// BigJump
	public void bigJump(Vector3 newPosition, float angle){
		resetMovements();
		playerBigJump.enabled = true;
		playerBigJump.changeAngle(newPosition, angle);
		playerBigJump.move();
	}
	public void bigJumpTarget(GameObject target, float time){
		resetMovements();
		playerBigJump.enabled = true;
		playerBigJump.moveTo(target, time);
	}
	public void bigJumpRotor(){
		resetMovements();
		playerBigJump.enabled = true;
		playerBigJump.longFall();
	}
	public void bigJumpRunFall(){
		resetMovements();
		playerBigJump.enabled = true;
		playerBigJump.runFall();
	}
	// Integracion de ataques
	public void normalFall(){
		// Touches no flags. It differs from normalFalling and normalfall, which enable a behavior.
		playerRunning.normalFalling2();
	}
	public void playerAirAttack(){
		// Allowed only while airborne and not on a handrail. The running fall is frozen before the
		// attack starts.
		if(playerJumping.enabled && !playerHandrail.enabled){
			playerRunning.noFall();
			airAttack.attack();
		}
	}
	public void playerAttack(){
		// Ground attack needs the running state.
		if(playerRunning.enabled){
			attack.attack();
		}
	}

	public void unenabled(){
		// Cancels invokes scheduled on this component, then clears every movement flag.
		CancelInvoke ();
		resetMovements();
	}
	#endregion
}
