/*
 * Runs the game's heads-up display as a persistent singleton: it lays out the HUD, pause,
 * game-over, level-board and loading elements from screen fractions in Awake and keeps them across
 * scene loads. StartLevel must run at the start of each level. It resets every panel to the
 * positions saved in Awake, plays the title tweens, finds the level's "CamaraJuego" and
 * "Layer3Parallax" cameras, and starts the zoom-in that Update then eases frame by frame. Pause,
 * game over and the level board each keep a guard flag so that repeated calls do not shift their
 * panel twice. The level board uses coroutines to shrink and fade in its sprites, and chains its
 * coin animations through AnimationCompleted callbacks.
 */
using UnityEngine;
using System.Collections;
using System;

public class HUD : MonoBehaviour
{
		/// <summary>
		/// Backing field for Instance; OnApplicationQuit clears it back to null.
		/// </summary>
		public static HUD instance=null;
		
		// Singleton for easier calling
		public static HUD Instance
		{
			// Lazy lookup: uses the HUD component on the scene object named "HUD_GUI" if there is
			// one, and otherwise creates a new object with that name and adds a HUD to it.
			get
			{
				if(instance == null)
				{
					GameObject HUD=GameObject.Find("HUD_GUI");
					if(HUD) instance=HUD.GetComponent<HUD>();
					if(instance == null) instance = new GameObject("HUD_GUI").AddComponent<HUD>();
				}
				return instance;
			}
		}
		
		/// <summary>
		/// Not serialized by Unity, so it starts false on every load and StartLevel, play and
		/// CloseLevelBoard set it back to false.
		/// </summary>
		[System.NonSerialized]
		public bool paused;

		/// <summary>
		/// Life icons in order; healthAnimation hides every icon from the current health index to
		/// the end.
		/// </summary>
		public Transform[] heart;
		public Transform hud;
		
		private GameManager gameManager;
		private PlayerController player;
		public Camera menuCamera;
		public GameObject pauseButton;
		public GameObject lifeContainer;
		public GameObject coinContainer;
		public tk2dTextMesh timerText;
		public tk2dTextMesh coinText;
		private TimerEntity timer;
		
		public GameObject pauseInterface;
		public tk2dTextMesh homeTittle;
		public tk2dTextMesh continueTittle;
		public tk2dTextMesh restartTittle;
		public tk2dTextMesh checkpointTittle1;

		public Camera levelBoardCamera;
		public tk2dTextMesh timerLevelBoard;
		public tk2dTextMesh bestTimeLevelBoard;
		public GameObject tittleLevelBoard;
		public GameObject buttonsLevelBoard;
		public GameObject coinsLevelBoard;
		
		
		public GameObject go;
		/// <summary>
		/// Saved in Awake so StartLevel can put the title pieces back before it tweens them in
		/// again.
		/// </summary>
		private Vector3 goStartPosition;
		public tk2dTextMesh levelName;
		private Vector3 levelNameStartPosition;
		
		/// <summary>
		/// Expected to hold at least three animators, because ShowLevelBoard and the coin chain
		/// index 0 to 2 directly.
		/// </summary>
		public tk2dSpriteAnimator[] coinsAnimation;
		public GameObject glowExplosion;
		public bool isLevelBoardActive=false;
		public AudioSource coinSound;
		/// <summary>
		/// Gates the per-step copy of the timer text in FixedUpdate; StartLevel sets it and
		/// unenabled can clear it.
		/// </summary>
		private  bool startLevel=false;
		public GameObject levelBoardInterface;
		public GameObject levelBoardInterface2;
		private Vector3 defaultTittleLevelboardPosition;
		
		public GameObject gameOverInterface;
		public tk2dTextMesh homeTittle2;
		public tk2dTextMesh restartTittle2;
		public tk2dTextMesh checkpointTittle2;
		/// <summary>
		/// Full-screen black sprite found by the name "Black" in Awake; gameOver fades it in and
		/// the reset paths set it back to transparent.
		/// </summary>
		private tk2dSprite blakcBackground;
		private bool fadeBackground=false;
		private bool isGameOverActive=false;
		
		public GameObject gameCamera;
		public Camera cameraZoom;
		/// <summary>
		/// Signed per-frame step for the main camera; its sign is chosen from where the current
		/// size sits relative to the target.
		/// </summary>
		private float zoomFactor;
		private float parallaxFactor;
		/// <summary>
		/// Target orthographic size for the main camera, in world units.
		/// </summary>
		private float zoomTo;
		private int parallaxTo;
		/// <summary>
		/// Rest sizes the zoom returns to, set only in StartLevel (380 and 400); while they are
		/// zero, resetZoomCamera(float,float) returns without acting.
		/// </summary>
		private int defaultZoomScale;
		private float defaultZoomParallax;
		private Camera parallaxFrontalCamera;
		
		//Background music
		private AudioSource backgroundMusic;
		public AudioClip victorySound;
		
		/// <summary>
		/// Master switch for the easing in Update; the two pairs below choose between moving toward
		/// a requested zoom and returning to the defaults.
		/// </summary>
		private bool isZooming=false;
		private bool isZoomingParallax=false;
		private bool isZoomingZoom=false;
	
		
		private bool isRestartingParallax=false;
		private bool isRestartingZoom=false;
		
		public Camera loadingCamera;
		public GameObject loadingText;
		public GameObject loadingAnimation;
		
		/// <summary>
		/// Local positions saved in Awake; StartLevel, CloseLevelBoard and gameOverClose put the
		/// panels back here instead of tweening them back.
		/// </summary>
		private Vector3 defaultPauseInterface;
		private Vector3 defaultGameOverInterface;
		private Vector3 defaultLevelBoardInterface;

		public tk2dButton buttonHomeBoss;
		
		
				
		public void setZoomCamera(float factor, float newParallaxFactor, float zoomScale, int parallaxScale){

			// zoomScale is a multiple of the 380 base size; for example 1.2 gives a target of 456,
			// and from a size of 380 with factor 5 the camera reaches 456 after 16 frames.
			zoomTo=zoomScale*380;
			parallaxTo=parallaxScale;
			
			zoomFactor=factor;
			parallaxFactor=newParallaxFactor;
			
			isZooming=true;
			isZoomingParallax=true;
			isZoomingZoom=true;
			isRestartingZoom=false;
			isRestartingParallax=false;
			
			// Only the magnitudes of the passed factors are kept; the sign is set here so that
			// each camera moves toward its own target. This needs parallaxFrontalCamera and
			// cameraZoom, which StartLevel assigns.
			if(parallaxFrontalCamera.orthographicSize>parallaxTo){parallaxFactor=-Mathf.Abs(newParallaxFactor);}else{parallaxFactor=Mathf.Abs(newParallaxFactor);}
			if(cameraZoom.orthographicSize>zoomTo){zoomFactor=-Mathf.Abs(zoomFactor);}else{zoomFactor=Mathf.Abs(zoomFactor);}
			
		}
		
		/// <summary>
		/// Snaps both cameras straight to their base sizes with no easing, and does nothing until
		/// StartLevel has found both cameras.
		/// </summary>
		public void resetZoomCamera(){
			if(parallaxFrontalCamera==null || cameraZoom==null){return;}
			
			cameraZoom.orthographicSize=cameraZoom.orthographicSize=380;
			parallaxFrontalCamera.orthographicSize=480;
		}
		public void resetZoomCamera(float factor, float newParallaxFactor){
			if(parallaxFrontalCamera==null || cameraZoom==null || defaultZoomScale==0 || defaultZoomParallax==0f){return;}
			
			// The incoming factors only decide direction; the final step values are fixed to ±1
			// further down, so the zoom returns one unit per frame.
			if(cameraZoom.orthographicSize>defaultZoomScale){factor=-Mathf.Abs(factor);}else{factor=Mathf.Abs(factor);}
			if(parallaxFrontalCamera.orthographicSize>defaultZoomParallax){newParallaxFactor=-Mathf.Abs(newParallaxFactor);}else{newParallaxFactor=Mathf.Abs(newParallaxFactor);}
			
			
			isZooming=true;
			
			zoomTo=defaultZoomScale;
			zoomFactor=factor;
			parallaxFactor=newParallaxFactor;
			
			isRestartingZoom=true;
			isRestartingParallax=true;
			
			// Clearing the zoom-to flags leaves only the restart branch active in Update, so an
			// earlier setZoomCamera target stops being pursued.
			isZoomingParallax=false;
			isZoomingZoom=false;
			
			if(parallaxFrontalCamera.orthographicSize>defaultZoomParallax){parallaxFactor=-1f;}else{parallaxFactor=1f;}
			if(cameraZoom.orthographicSize>defaultZoomScale){zoomFactor=-1f;}else{zoomFactor=1f;}
		}
		
		/// <summary>
		/// isZooming is never cleared here; it stays true until StartLevel, ShowLevelBoard,
		/// CloseLevelBoard or gameOverClose turns it off, and the sub-flags decide what actually
		/// moves.
		/// </summary>
		void Update () {
			if(isZooming){
				if(isRestartingZoom || isRestartingParallax){
					if(isRestartingParallax){
						// Moves a fraction of the remaining distance each frame, so the motion
						// slows near the end; from 510 toward 400 with factor -1 and a 0.02 s
						// frame, the first step is 110 × 0.02 = 2.2, giving 507.8.
						parallaxFrontalCamera.orthographicSize=parallaxFrontalCamera.orthographicSize+(Mathf.Abs(defaultZoomParallax-parallaxFrontalCamera.orthographicSize)*parallaxFactor*Time.smoothDeltaTime);
						if(Mathf.Abs(parallaxFrontalCamera.orthographicSize-defaultZoomParallax)<2f){
							isRestartingParallax=false;
						}
					}
					if(isRestartingZoom){
						// Linear return: from 490 to 380 at -1 per frame, it stops at 381 after
						// 109 frames, because stopping only needs a gap under 2.
						cameraZoom.orthographicSize=cameraZoom.orthographicSize+zoomFactor;
						if(Mathf.Abs(cameraZoom.orthographicSize-defaultZoomScale)<2f){
							isRestartingZoom=false;
						}
					}
				}
				if(isZoomingParallax || isZoomingZoom){
					if(isZoomingParallax && parallaxFrontalCamera){
						// Same proportional easing as the restart branch, but it stops within 10
						// units of the target, so it finishes earlier and short of the exact
						// value.
						parallaxFrontalCamera.orthographicSize=parallaxFrontalCamera.orthographicSize+(Mathf.Abs(parallaxTo-parallaxFrontalCamera.orthographicSize)*parallaxFactor*Time.smoothDeltaTime);
						if(Mathf.Abs(parallaxFrontalCamera.orthographicSize-parallaxTo)<10f){
							isZoomingParallax=false;
						}
					}
					if(isZoomingZoom && cameraZoom){
						// The main zoom moves in fixed steps; the last one ends on zoomTo.
						cameraZoom.orthographicSize=Mathf.MoveTowards(cameraZoom.orthographicSize,zoomTo,Mathf.Abs(zoomFactor));
						if(Mathf.Abs(cameraZoom.orthographicSize-zoomTo)<0.1f){
							isZoomingZoom=false;
						}
					}
				}else{
				}
			}
		}
		
		/// <summary>
		/// Fades by a fixed 0.02 alpha per frame rather than per second, so going from 0 to the
		/// 0.98 cutoff takes 49 frames whatever the frame rate.
		/// </summary>
		void LateUpdate(){
			if(fadeBackground){
				if(blakcBackground.color.a<0.98f){
					blakcBackground.color=new Color(0,0,0,(blakcBackground.color.a+0.02f));
				}else{
					fadeBackground=false;
				}
			}
		}
		
		void OnApplicationQuit() {
			instance=null;
		}
	
		/// <summary>
		/// Screen-space layout: x and y are taken from separate ScreenToWorldPoint calls on screen
		/// fractions, using integer division on Screen.width and Screen.height; at 1200 px wide the
		/// pause button sits at 1200 - 100 = 1100 px.
		/// </summary>
		void Awake()
		{
			player = PlayerController.Instance;

			//Pause button
        	pauseButton.transform.position=new Vector3(menuCamera.ScreenToWorldPoint((Screen.width-Screen.width/12)*Vector3.right).x, menuCamera.ScreenToWorldPoint((Screen.height-Screen.height/9)*Vector3.up).y, pauseButton.transform.position.z);
			lifeContainer.transform.position=new Vector3(menuCamera.ScreenToWorldPoint((Screen.width/6)*Vector3.right).x, menuCamera.ScreenToWorldPoint((Screen.height-Screen.height/9)*Vector3.up).y, pauseButton.transform.position.z);
			coinContainer.transform.position=new Vector3(menuCamera.ScreenToWorldPoint((4*(Screen.width/7))*Vector3.right).x, menuCamera.ScreenToWorldPoint((Screen.height-Screen.height/9)*Vector3.up).y, pauseButton.transform.position.z);
			timerText.gameObject.transform.position=new Vector3(menuCamera.ScreenToWorldPoint((Screen.width/2)*Vector3.right).x, menuCamera.ScreenToWorldPoint((Screen.height/9)*Vector3.up).y, pauseButton.transform.position.z);

			//LevelBoard
			tittleLevelBoard.transform.position=new Vector3(levelBoardCamera.ScreenToWorldPoint((Screen.width/2)*Vector3.right).x, levelBoardCamera.ScreenToWorldPoint((Screen.height-Screen.height/10)*Vector3.up).y, tittleLevelBoard.transform.position.z);
			// Divisors 1.9 and 1.45 put the timer and best-time rows at about 47% and 31% of the
			// screen height from the bottom.
			timerLevelBoard.gameObject.transform.parent.transform.position=new Vector3(levelBoardCamera.ScreenToWorldPoint((Screen.width/2)*Vector3.right).x, levelBoardCamera.ScreenToWorldPoint((Screen.height-Screen.height/1.9f)*Vector3.up).y, timerLevelBoard.gameObject.transform.parent.transform.position.z);
			bestTimeLevelBoard.gameObject.transform.parent.transform.position=new Vector3(levelBoardCamera.ScreenToWorldPoint((Screen.width/2)*Vector3.right).x, levelBoardCamera.ScreenToWorldPoint((Screen.height-Screen.height/1.45f)*Vector3.up).y, bestTimeLevelBoard.gameObject.transform.parent.transform.position.z);
			buttonsLevelBoard.transform.position=new Vector3(levelBoardCamera.ScreenToWorldPoint((Screen.width/2)*Vector3.right).x, levelBoardCamera.ScreenToWorldPoint((Screen.height-Screen.height/1.9f)*Vector3.up).y, coinsLevelBoard.transform.position.z);
			defaultTittleLevelboardPosition=tittleLevelBoard.transform.position;
			//Game Over
			gameOverInterface.transform.position=new Vector3(menuCamera.ScreenToWorldPoint((Screen.width/2)*Vector3.right).x, menuCamera.ScreenToWorldPoint((Screen.height+Screen.height/1.5f)*Vector3.up).y, gameOverInterface.transform.position.z);
        	
			//Init
			timerText.gameObject.renderer.enabled=false;
        	blakcBackground=GameObject.Find("Black").GetComponent<tk2dSprite>();
				
			gameManager = GameManager.Instance;
			
			//Loading
			loadingText.gameObject.transform.position=loadingCamera.ScreenToWorldPoint(new Vector3(Screen.width/10,(int)(Screen.height/8d),10));
			// The game-over panel above this is placed beyond the top edge (height plus two
			// thirds), so gameOver can slide it 880 units down into view. The loading elements use
			// a camera depth of 10.
			loadingAnimation.gameObject.transform.position=loadingCamera.ScreenToWorldPoint(new Vector3(Screen.width-Screen.width/5,(int)(Screen.height-Screen.height/1.5),10));
			
			
			
			
			// The HUD and its two UI cameras outlive scene loads, which is why StartLevel finds
			// the per-level camera again each time.
			DontDestroyOnLoad(menuCamera.gameObject);
			DontDestroyOnLoad(levelBoardCamera.gameObject);
			DontDestroyOnLoad(gameObject);
			
			menuCamera.enabled=false;
			player.canMove=false;
			goStartPosition=go.transform.position;
			levelNameStartPosition=levelName.transform.position;
			
			// Panel rest positions must be captured here, before any tween moves them.
			defaultPauseInterface=pauseInterface.transform.localPosition;
			defaultGameOverInterface=gameOverInterface.transform.localPosition;
			defaultLevelBoardInterface=levelBoardInterface.transform.localPosition;
			levelBoardInterface.SetActive(false);
		}

		/// <summary>
		/// Gives the CameraFocus on the game camera the player as its first target only if that
		/// slot is empty, then lets it restart.
		/// </summary>
		public void preparePlayer(){
			if(gameCamera){
				CameraFocus gameCameraScript=gameCamera.GetComponent<CameraFocus>();
				if(!gameCameraScript.targets[0]){
					gameCameraScript.targets[0]=player.gameObject.transform;
					gameCameraScript.restartTarget();
				}
			}
		}
		public void stopTargetCamera(){
			if(gameCamera){
				CameraFocus gameCameraScript=gameCamera.GetComponent<CameraFocus>();
				gameCameraScript.targets[0]=null;
				gameCameraScript.restartTarget();
			}
		}
		

		// Use this for initialization
		public void StartLevel ()
		{
			// These scene names are not gameplay levels, so none of the HUD setup runs for them.
			if(CasualDataEntity.levelTo=="Video" || CasualDataEntity.levelTo=="PreHome" || CasualDataEntity.levelTo=="Home"){return;}
			
		//Zoom camera
			isZooming=false;
			isRestartingZoom=false;
			fadeBackground=false;
			ActivateHud(true);
			isLevelBoardActive=false;
			go.transform.position=goStartPosition;
			levelName.transform.position=levelNameStartPosition;
			
			// Stops tweens left over from the previous level before new ones are queued on the
			// same objects.
			iTween.Stop(go.gameObject);
			foreach(Transform t in heart){
				iTween.Stop(t.gameObject);
			}
			
			menuCamera.enabled=true;
			levelBoardCamera.enabled=true;
			
			foreach(tk2dSpriteAnimator coinsAnim in coinsAnimation){
				coinsAnim.renderer.enabled=false;
			}
			
			// Undoes a zero timeScale that a pause may have left in place.
			Time.timeScale=1f;
			
			timer=gameManager.timer;
			// Falls back to a fresh TimerEntity so FixedUpdate always has a timer to read.
			if(timer==null){timer=new TimerEntity();}
			

			homeTittle.text=LanguageManager.GetText("Home");
			continueTittle.text=LanguageManager.GetText("Continue");
			restartTittle.text=LanguageManager.GetText("Restart");
			checkpointTittle1.text=LanguageManager.GetText("RestartCheckpoint");
			
			homeTittle2.text=LanguageManager.GetText("Home");
			restartTittle2.text=LanguageManager.GetText("Restart");
			checkpointTittle2.text=LanguageManager.GetText("RestartCheckpoint");
				
			homeTittle.Commit();
			homeTittle2.Commit();
			continueTittle.Commit();
			restartTittle.Commit();
			restartTittle2.Commit();
			checkpointTittle1.Commit();
			checkpointTittle2.Commit();
			
			levelName.text=LanguageManager.GetText(CasualDataEntity.levelTo);
			levelName.Commit();
			// Title timeline: go slides in at 1 s, the level name at 1.3 s, go nudges back at 2.5
			// s, then go leaves at 2.8 s and the name at 3.2 s; the pause button reappears at 3 s
			// through startDelegate.
			pauseButton.gameObject.SetActive(false);
			
			//Level Tittle animation
			iTween.MoveAdd(go, iTween.Hash("amount", Vector3.right*1000,"time", 1f,"delay",1f, "easytype",iTween.EaseType.easeInOutElastic));
			iTween.MoveAdd(levelName.gameObject, iTween.Hash("amount", Vector3.right*1000,"time", 1f,"delay",1.3f, "easytype",iTween.EaseType.easeInOutElastic));
			iTween.MoveAdd(go, iTween.Hash("amount", Vector3.left*20,"time", 1f,"delay",2.5f, "easytype",iTween.EaseType.easeOutElastic));
			iTween.MoveAdd(go, iTween.Hash("amount", Vector3.right*1000,"time", 1f,"delay",2.8f, "easytype",iTween.EaseType.easeInBounce));
			iTween.MoveAdd(levelName.gameObject, iTween.Hash("amount", Vector3.right*1000,"time", 1.5f,"delay",3.2f, "easytype",iTween.EaseType.easeInElastic));
			
			// Hides coin UI when the scene index minus 4 is a multiple of 4; for example index 8
			// gives 4 % 4 = 0 and hides it, while index 9 gives 1 and shows it.
			if((Application.loadedLevel-4)%4==0 ){
				coinContainer.gameObject.SetActive(false);
				coinsLevelBoard.SetActive(false);
			}else{
				coinContainer.gameObject.SetActive(true);
				coinsLevelBoard.SetActive(true);
			}
			
			
			
			Invoke("startDelegate", 3f);
			Invoke("startDelegate2",1.7f);
			
			
			for(int i=0; i<heart.Length; i++){
				heart[i].gameObject.renderer.enabled=true;
				iTween.ScaleTo(heart[i].gameObject,Vector3.one,0.2f);
			}
			
			//Cameras
			gameCamera=GameObject.Find("CamaraJuego");
			
			//Background music
			AudioListener.pause=false;
			if(gameManager.isMusicActive()){
			    gameCamera.GetComponent<AudioSource>().Play();
			}
			
			PlayerManager.Instance.preparePlayer(false);

			startLevel=true;
			
			//Interfaces
			iTween.Stop(this.gameObject);
			iTween.Stop(levelBoardInterface);
			iTween.Stop(pauseInterface);
			iTween.Stop(gameOverInterface);

			blakcBackground.color=new Color(0,0,0,0);
			blakcBackground.gameObject.renderer.enabled=false;

			pauseInterface.transform.localPosition=defaultPauseInterface;
			gameOverInterface.transform.localPosition=defaultGameOverInterface;
			levelBoardInterface.transform.localPosition=defaultLevelBoardInterface;

			paused=false;
			isGameOverActive=false;
			isLevelBoardActive=false;

			// Levels ending in "_4" make the home button send "ToHomeFromBoss" instead of
			// "ToHome".
			switch(CasualDataEntity.levelTo){
				case "Level1_4":
				case "Level2_4":
				case "Level3_4":
				case "Level4_4":
				case "Level5_4":
					buttonHomeBoss.messageName="ToHomeFromBoss";
				break;
				default:
					buttonHomeBoss.messageName="ToHome";
				break;
			}

			// All of the camera setup, the zoom-in and the ScreenFade below run only when a
			// "CamaraJuego" object exists in the loaded scene.
			if(gameCamera){
				cameraZoom=gameCamera.GetComponent<Camera>();
				// Starts zoomed out (490 main, 510 parallax) so that resetZoomCamera eases both
				// cameras in to 380 and 400 as the level opens.
				cameraZoom.orthographicSize=490;
				gameCamera.transform.position=new Vector3(player.transform.position.x,player.transform.position.y,gameCamera.transform.position.z);
				defaultZoomScale=380;
				defaultZoomParallax=400;
				
				parallaxFrontalCamera=GameObject.Find("Layer3Parallax").GetComponent<Camera>();
				parallaxFrontalCamera.orthographicSize=510;
				resetZoomCamera(-120,-70);
				gameManager.ChangeCameraSpring(0f);
				player.isStarted=true;
			ScreenFade.Fade(Color.white, 1f, 0, 0.30f, 0, false);
		}
	}
	
	public void stopParallax(bool state){
		}
		
		/// <summary>
		/// Applies the same coin visibility rule as StartLevel without repeating the rest of the
		/// level setup.
		/// </summary>
		public void restartCoinBoard(){
			// Boss levels (indices 8, 12, 16, 20, 24) have no coins, as in StartLevel.
			if((Application.loadedLevel-4)%4==0){
				coinContainer.gameObject.SetActive(false);
				coinsLevelBoard.SetActive(false);
			}else{
				coinContainer.gameObject.SetActive(true);
				coinsLevelBoard.SetActive(true);
			}
		}
		/// <summary>
		/// Restoring the scale as well as visibility matters because StartLevel tweens the hearts
		/// through iTween.ScaleTo.
		/// </summary>
		public void restartHeart(){
			for(int i=0; i<heart.Length; i++){
				heart[i].gameObject.renderer.enabled=true;
				heart[i].gameObject.transform.localScale=Vector3.one;
			}
		}
	
		/// <summary>
		/// Controls whether FixedUpdate keeps refreshing the on-screen timer.
		/// </summary>
		public void unenabled(bool state){
			startLevel=state;
		}
		
		private void startDelegate(){
			pauseButton.gameObject.SetActive(true);
		}
		private void startDelegate2(){
		}
		
		/// <summary>
		/// FixedUpdate is not called while Time.timeScale is 0, so the displayed time stays frozen
		/// during a pause.
		/// </summary>
		void FixedUpdate ()
		{
			if(startLevel && timer!=null){
				timerText.text=timer.timerText;
				timerText.Commit();
			}	
		}
		
		private void RefreshLife(){
			// Hides only the heart at the current health index, so health must be a valid index
			// into heart.
			if(gameManager.level.playerDamage){
			heart[gameManager.level.health].renderer.enabled=false;
			}
		}

		/// <summary>
		/// Shows or hides the whole HUD root; pause, gameOver and ShowLevelBoard hide it and play,
		/// gameOverClose and StartLevel show it again.
		/// </summary>
		public void ActivateHud(bool state){
			if(hud.gameObject!=null){
				hud.gameObject.SetActive(state);
			}
		}
		
		//Pause button
		public void pause(){
			// The paused guard stops a second press from sliding the panel another 950 units. The
			// tween uses ignoretimescale because timeScale is set to 0 just before it starts.
			if(!paused){
				if(!pauseInterface.gameObject){
					pauseInterface.gameObject.SetActive(true);
				}
				GameObject backCamera=GameObject.Find("CamaraJuego");
				if(backCamera){
					backgroundMusic=backCamera.GetComponent<AudioSource>();
					backgroundMusic.mute=true;
				}
				paused=true;
				Time.timeScale=0f;
				ActivateHud(false);
				PlayerManager.Instance.stopPlayer(false);
				iTween.MoveAdd(pauseInterface, iTween.Hash("amount", Vector3.down*950f,"time", 0.6f,"ignoretimescale",true));
				AudioListener.pause=true;
			}
		}
		
		//Continue aand Back aand playing button
		public void play(){
			// Mirrors pause: it moves the panel back up by the same 950 units, but over 0.2 s
			// instead of 0.6 s.
			if(paused){
				paused=false;
				Time.timeScale=1f;
				ActivateHud(true);
				PlayerManager.Instance.stopPlayer(true);
				AudioListener.pause=false;
				if(gameCamera){
					AudioSource backgroundMusic=gameCamera.GetComponent<AudioSource>();
					backgroundMusic.mute=false;
				}
				iTween.MoveAdd(pauseInterface, iTween.Hash("amount", Vector3.up*950f,"time", 0.2f,"ignoretimescale",true));
				
			}
		}
		
		//CoinAnimation
		public void coinAnimation(){
		// Pops the coin counter to double size over 0.2 s, then the invoked method shrinks it back
		// in 0.05 s; Invoke runs on scaled time.
		iTween.ScaleTo(coinText.gameObject, iTween.Hash("scale", Vector3.one*2,"time", 0.2f));
		Invoke("coinAnimationDelegate",0.2f);
		}
		public void coinAnimationDelegate(){
		iTween.ScaleTo(coinText.gameObject, iTween.Hash("scale", Vector3.one,"time", 0.05f));
		}
		
		//HealthAnimation
		public void healthAnimation(int health){
			// Example: with five hearts and health 3, hearts 3 and 4 are hidden and 0 to 2 are
			// left as they were; a negative health changes nothing.
			if(health>=0){
				for(int i=health;i<heart.Length; i++){
					heart[i].gameObject.renderer.enabled=false;
				}
			}
		}
		
		
		
		//Game Over
		public void gameOver(){
			// The flag stops repeated calls from sliding the panel again. This tween runs on
			// scaled time, unlike the pause panel.
			if(!isGameOverActive){
				isGameOverActive=true;
				gameCamera.gameObject.GetComponent<CameraScrolling>().enabled=false;
				ActivateHud(false);
				iTween.MoveAdd(gameOverInterface, iTween.Hash("amount", Vector3.down*880f,"time", 0.6f));
				
				// Starts LateUpdate's frame-by-frame fade from fully transparent.
				fadeBackground=true;
				blakcBackground.color=new Color(0,0,0,0);
				blakcBackground.gameObject.renderer.enabled=true;
			}
		}
		public void isScrollingCamera(bool state){
			gameCamera.gameObject.GetComponent<CameraScrolling>().enabled=state;
		}
		/// <summary>
		/// Snaps the game-over panel back rather than tweening it, and restores camera scrolling,
		/// the HUD, every heart and the transparent background.
		/// </summary>
		public void gameOverClose(){
			if(CasualDataEntity.levelTo=="Home"){return;}
			gameOverInterface.transform.localPosition=defaultGameOverInterface;
			isZooming=false;
			isRestartingZoom=false;
			isGameOverActive=false;
			PlayerManager.Instance.showPlayer();
			if(gameCamera.gameObject){
			gameCamera.gameObject.GetComponent<CameraScrolling>().enabled=true;
			}
			ActivateHud(true);
			for(int i=0;i<heart.Length; i++){
				heart[i].gameObject.renderer.enabled=true;
			}
			fadeBackground=false;
			blakcBackground.color=new Color(0,0,0,0);
			blakcBackground.gameObject.renderer.enabled=false;
		}
		public Vector3 getCoinBoxPosition(){
		return gameCamera.transform.position;
		}	
		/// <summary>
		/// Reuses the AudioSource cached by pause when there is one; otherwise it takes the one on
		/// the game camera, then swaps in the victory clip and plays it once.
		/// </summary>
		public void finishLevel(){
			if(!backgroundMusic){
				backgroundMusic=gameCamera.GetComponent<AudioSource>();
			}
			backgroundMusic.clip=victorySound;
			backgroundMusic.loop=false;
			backgroundMusic.Play();
		}
		
		//LevelBoard
		public void ShowLevelBoard(){
			// The flag keeps the board from being rebuilt while it is open; CloseLevelBoard does
			// not clear it, and StartLevel does.
			if(!isLevelBoardActive){
				isZooming=false;
				isLevelBoardActive=true;
				ActivateHud(false);
				PlayerManager.Instance.stopPlayer(false);
				
				levelBoardInterface.SetActive(true);
				tk2dSprite levelBoardSprite1=levelBoardInterface.GetComponent<tk2dSprite>();
				tk2dSprite levelBoardSprite2=levelBoardInterface2.GetComponent<tk2dSprite>();
				
				// Both sprites start larger than their final size and fully transparent, then the
				// coroutines shrink and fade them in.
				levelBoardSprite1.scale=Vector3.one*350;
				levelBoardSprite1.color=new Color(levelBoardSprite1.color.r,levelBoardSprite1.color.g,levelBoardSprite1.color.b,0);
				
				levelBoardSprite2.scale=new Vector3(45000,13350,1);
				levelBoardSprite2.color=new Color(levelBoardSprite2.color.r,levelBoardSprite2.color.g,levelBoardSprite2.color.b,0);
				
				// The 0.01 s wait and 0.08 alpha per step take the alpha past 1 after 13 steps,
				// usually before the shrink ends.
				StartCoroutine(scaleTo(levelBoardSprite1,265f,0.01f,true,levelBoardSprite1.color,0.08f));
				StartCoroutine(scaleTo2(levelBoardSprite2,10200,0.01f,true,levelBoardSprite2.color,0.08f));
				
				timerLevelBoard.text=LanguageManager.GetText("Time")+": "+timerText.text;
				timerLevelBoard.Commit();
				
				// Formats the stored time as minutes:seconds:tenths; for example 125.4 gives
				// 02:05:04. When the quotient is zero, the board repeats the current-time line
				// instead.
				if(gameManager.level.currentLevel.tiempo/60!=0){
					bestTimeLevelBoard.text=LanguageManager.GetText("BestTime")+": "+System.String.Format("{0:00}:{1:00}:{2:00}", Mathf.FloorToInt(gameManager.level.currentLevel.tiempo/60),Mathf.FloorToInt(gameManager.level.currentLevel.tiempo%60),Mathf.FloorToInt(gameManager.level.currentLevel.tiempo*10%10));
					bestTimeLevelBoard.Commit();
				}else{
					bestTimeLevelBoard.text=timerLevelBoard.text;
					bestTimeLevelBoard.Commit();
				}

				iTween.Stop(coinsAnimation[0].gameObject);
				iTween.Stop(coinsAnimation[1].gameObject);
				iTween.Stop(coinsAnimation[2].gameObject);
				
				// Hiding the coins here resets the renderer-enabled checks that the coin callback
				// chain depends on.
				coinsAnimation[0].gameObject.renderer.enabled=false;
				coinsAnimation[1].gameObject.renderer.enabled=false;
				coinsAnimation[2].gameObject.renderer.enabled=false;

				tittleLevelBoard.transform.position=defaultTittleLevelboardPosition;
				iTween.MoveAdd(tittleLevelBoard,  iTween.Hash("amount", Vector3.down*20,"time", 3.6f, "ignoretimescale",true,"easetype",iTween.EaseType.easeOutElastic));
				
				// The coin sequence starts one second later, and only on levels where the coin
				// board is shown.
				if(coinsLevelBoard.activeSelf){
					coinsAnimation[0].gameObject.GetComponentInChildren<ParticleSystem>().Play();
					Invoke("startCoinAnimation",1f);
				}

			}
		}
		
		/// <summary>
		/// Each step removes 6 × dt of the remaining x gap from every axis; from 350 toward 265
		/// with dt 0.016, the first step is 85 × 0.096 ≈ 8.2. It ends within 2 units of the target.
		/// </summary>
		IEnumerator scaleTo(tk2dSprite image, float scaleTo, float time, bool setColor,Color color,float factor){
			while((image.scale.x-scaleTo)>2){
				image.scale-=Mathf.Abs(image.scale.x-scaleTo)*(Vector3.one*6*Time.smoothDeltaTime);
				
				if(setColor){
					color.a+=factor;
					image.color=color;
				}
				yield return new WaitForSeconds(time);
			}
        	yield return 0;
		}
		
		/// <summary>
		/// Same easing as scaleTo, but driven by the y gap, so all axes shrink by amounts taken
		/// from the height difference (13350 down to 10200).
		/// </summary>
		IEnumerator scaleTo2(tk2dSprite image, float scaleTo, float time, bool setColor,Color color,float factor){
			while((image.scale.y-scaleTo)>2){
					image.scale-=Mathf.Abs(image.scale.y-scaleTo)*(Vector3.one*6*Time.smoothDeltaTime);
					
					if(setColor){
						color.a+=factor;
						image.color=color;
					}
					yield return new WaitForSeconds(time);
			}
        	yield return 0;
		}
		
		/// <summary>
		/// Puts every panel back at its Awake position and hides the board; it does not change
		/// Time.timeScale.
		/// </summary>
		public void CloseLevelBoard(){
			isZooming=false;
			isRestartingZoom=false;
            iTween.Stop(gameObject);
			iTween.Stop(levelBoardInterface);
			iTween.Stop(pauseInterface);
			iTween.Stop(gameOverInterface);
			
			levelBoardInterface.transform.localPosition=defaultLevelBoardInterface;
			pauseInterface.transform.localPosition=defaultPauseInterface;
			gameOverInterface.transform.localPosition=defaultGameOverInterface;
			blakcBackground.color=new Color(0,0,0,0);
			paused=false;
			isGameOverActive=false;
			levelBoardInterface.SetActive(false);
		}
		
		/// <summary>
		/// Replaces the time line with the new-score label and pulses it in a ping-pong loop until
		/// that tween is stopped.
		/// </summary>
		public void newScore(){
		timerLevelBoard.text=LanguageManager.GetText("Newscore")+": "+timerText.text;
		timerLevelBoard.Commit();
		iTween.ScaleTo(timerLevelBoard.gameObject, iTween.Hash("scale", Vector3.one*1.1f, "time",0.5f, "looptype", iTween.LoopType.pingPong,"easetype",iTween.EaseType.easeInOutElastic));
		}
		
		/// <summary>
		/// Coin 1 is revealed only when at least one coin was collected; it hooks the completion
		/// callback that reveals the next coin.
		/// </summary>
		private void startCoinAnimation(){
		if(gameManager.level.currentLevel.coinsObtain.Count>0){
				coinsAnimation[0].renderer.enabled=true;
				coinsAnimation[0].Play();
				coinsAnimation[0].AnimationCompleted=coinAnimationDelegate;
				coinSound.Play();
				coinsAnimation[1].gameObject.GetComponentInChildren<ParticleSystem>().Play();
			}
		}	
		/// <summary>
		/// Chains through completion events. With two coins, coin 0 finishes, coin 1 plays and
		/// calls back again; because coin 1 is already visible and the count is not 3, nothing more
		/// runs. With three coins, that second callback reveals coin 2.
		/// </summary>
		void coinAnimationDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId){
		if(gameManager.level.currentLevel.coinsObtain.Count>=2 && !coinsAnimation[1].renderer.enabled){
				coinsAnimation[1].renderer.enabled=true;
				coinsAnimation[1].Play();
				coinsAnimation[1].AnimationCompleted=coinAnimationDelegate;
				coinSound.Play();
				coinsAnimation[2].gameObject.GetComponentInChildren<ParticleSystem>().Play();
			}else if(gameManager.level.currentLevel.coinsObtain.Count==3 && !coinsAnimation[2].renderer.enabled){
				coinsAnimation[2].renderer.enabled=true;
				coinsAnimation[2].Play();
				coinSound.Play();
			}
		}
		/// <summary>
		/// Turns the pause button's click sound fully on or off by setting its AudioSource volume
		/// to 1 or 0.
		/// </summary>
		public void setFX(bool state){
		var playPauseButtonScript=pauseButton.GetComponent<tk2dButton>();
		if(state){
			playPauseButtonScript.audio.volume=1;
		}else{
			playPauseButtonScript.audio.volume=0;
		}
		}
	}
