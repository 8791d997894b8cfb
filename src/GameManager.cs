/*
 * Keeps one MonoBehaviour that lives across scene loads and holds the game's state: the per-level
 * records in logros, the current level, the timer, the language and the sound toggles. Start picks
 * the language from PlayerPrefs or from the system language and reads the fx and music toggles. It
 * then builds the level, timer and gui objects and replaces logros with the Base64 save, if one
 * exists. Most scene changes go through ChangeLevel, which stores the target in
 * CasualDataEntity.levelTo and runs LoadingLevel; that loads the "Loading" scene, then the target,
 * then calls LevelLoadComplete to set up the HUD or the level. During play, damage, CoinDone,
 * LevelFinish and FixedUpdate update level and timer, and SaveGame writes logros back to
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Serialization;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Per-level records indexed by level.levelIndex, which is the scene index minus 5. Start reads
    /// logros[0] before any save is loaded, so the scene must supply at least one entry. A stored
    /// save then replaces the whole list.
    /// </summary>
    [SerializeThis]
    //gameData
    public List<LogrosEntity> logros;
    [SerializeThis]
    public Language defaultLanguage;
    public Camera loadingScreen;
    public LevelEntity level;
    public TimerEntity timer;
    public GuiEntity gui;

    //scene variables
    public bool isTouching;
    public bool isPaused;
    [System.NonSerialized]
		public static bool created = false;
    private HUD hud;
    public tk2dTextMesh loadingMessage;
    /// <summary>
    /// Set by LoadLevelButton and read by LoadLevelButtonSelector, so the selector loads whichever
    /// level button was pressed last.
    /// </summary>
    private string tagLevel;

    /// <summary>
    /// CheckOption flips index 0 for "sound" and index 1 for "sfx", so the array needs at least two
    /// entries. These flags are not linked to musicState or fxState.
    /// </summary>
    [SerializeThis]
    public bool[] options;

    private bool musicState = true;
    private bool fxState = true;

    private List<Language> languages;
    private ZoomPanCamera zoomPanCamera;

    public static GameManager instance;


    /// <summary>
    /// Lazy lookup of the object named "GameManager". If that object is missing, GetComponent on
    /// the null result throws, the empty catch swallows the error, and a new GameObject with a
    /// fresh GameManager is created.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                try
                {
                    instance = GameObject.Find("GameManager").GetComponent<GameManager>();
                }
                catch
                {
                }
                if (instance == null)
                {
                    instance = new GameObject("GameManager").AddComponent<GameManager>();
                }
            }
            return instance;
        }
    }

    void OnApplicationQuit()
    {
        // Cleared on quit so a later Instance lookup searches the scene again instead of returning
        // a destroyed component.
        instance = null;
    }
    void Awake()
    {
        Application.targetFrameRate = 100;

        // Keeps this object through scene loads, which is how level, timer, logros and the toggles
        // carry from one scene to the next.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {

        languages = new List<Language>();
        languages.Add(Language.English);
        languages.Add(Language.Spanish);
        languages.Add(Language.Korean);

        // GetString returns an empty string when "lang" is missing, so the system language name is
        // used instead; for example, SystemLanguage.Spanish becomes "spanish". An unlisted
        // language such as German ends on English.
        string language = PlayerPrefs.GetString("lang").ToLower();
        if (language == string.Empty || language == null)
        {
            language = Application.systemLanguage.ToString().ToLower();
        }
        // French is accepted here, although the languages list used by ChangeLanguage holds only
        // English, Spanish and Korean.
        switch (language)
        {
            case "spanish": defaultLanguage = Language.Spanish;
                break;
            case "english": defaultLanguage = Language.English;
                break;
            case "french": defaultLanguage = Language.French;
                break;
            case "korean": defaultLanguage = Language.Korean;
                break;
            default: defaultLanguage = Language.English;
                break;
        }



        //load on/off: each option is saved by its own toggle, so each is read on its own
        fxState = !PlayerPrefs.HasKey("fx") || PlayerPrefs.GetInt("fx") == 1;
        // As with fx, a missing key counts as on. A stored 1 keeps the option on, and any other
        // stored value turns it off.
        musicState = !PlayerPrefs.HasKey("music") || PlayerPrefs.GetInt("music") == 1;
        
       
        
        level = new LevelEntity();
        CasualDataEntity.CasualDataEntityInit();


        //game data init

        timer = new TimerEntity();
        gui = new GuiEntity();

        // Points at the scene's first entry before the save is read. SetCurrentLevel replaces it
        // from the loaded list when a level scene starts.
        level.currentLevel = logros[0];

        LanguageManager.LoadLanguageFile(defaultLanguage);

        //Cargar datos guardados
        if (PlayerPrefs.HasKey("Save"))
        {
            // Reverses SaveGame: Base64 text becomes bytes, which become the list. Text that is
            // not valid Base64 makes FromBase64String throw, and nothing here catches it, so the
            // rest of Start, including the hud setup, does not run.
            string dataAsString = PlayerPrefs.GetString("Save");
            byte[] dataAsByteArray = System.Convert.FromBase64String(dataAsString);
            logros = UnitySerializer.Deserialize<List<LogrosEntity>>(dataAsByteArray);
        }


        // hud is first set here, so methods that use it, such as ToHome or LevelLoadComplete, need
        // Start to have run.
        hud = HUD.Instance;
        hud.setFX(fxState);

        //First start
        if(Application.loadedLevel==1)
        {
            ChangeLevel("Video");
        }
    }

    /// <summary>
    /// Called only by LoadingLevel, after the target scene has loaded. Named menu scenes get their
    /// own setup. Any other scene name is treated as a playable level: the HUD starts, the record
    /// is bound, the counter is enabled and the screen fades in. Scenes loaded directly with
    /// Application.LoadLevel, as with "Video" in ChangeLevel and ToHomeFromBoss, skip this.
    /// </summary>
    void LevelLoadComplete()
    {
        switch (Application.loadedLevelName)
            {
            case "Video":
                hud.ActivateHud(false);
                break;
            case "PreHome":
                break;
            case "Home":
                hud.CloseLevelBoard();
                hud.gameOverClose();
                hud.play();
                hud.ActivateHud(false);
                break;
            case "TutorialWindow":
                // Cached so ButtonHelp can reach the panel; ButtonHelp looks it up again if the
                // cache is null.
                CasualDataEntity.hm = GameObject.Find("HelpManager").GetComponent<HelpManager>();
                break;
            case "Gallery":
                CasualDataEntity.gallery = GameObject.Find("Gallery").GetComponent<GalleryManager>();
                break;
            default:
                hud.StartLevel();
                SetCurrentLevel();
                CasualDataEntity.activateCounter = true;
                CameraFading();
                break;
        }
    }

    /// <summary>
    /// Counts only while the level counter is enabled and the timer is started. LevelFinish clears
    /// timerInit to freeze the result.
    /// </summary>
    void FixedUpdate()
    {
        //Calculate tiempo partida
        if (CasualDataEntity.activateCounter)
        {
            if (timer.timerInit)
                CountTime();
        }
    }

    public void ToHome()
    {
        ScreenFade.Fade(Color.black, 0, 1, 0.5f, 0, false);
        // A hint shown by HintsManager sets timeScale to 0, so it is restored here. Unlike
        // ChangeLevel, this path does not reset the timer.
        Time.timeScale = 1;
        hud.CloseLevelBoard();
        CasualDataEntity.levelTo = "Home";
        loadingScreen.gameObject.SetActive(true);
        StartCoroutine("LoadingLevel");
    }

    public void ToHomeFromBoss()
    {
        Time.timeScale = 1;
        hud.CloseLevelBoard();
        try
        {
            // The last character of levelTo marks boss levels: "Level3_4" gives 4, so Video loads
            // and the method returns. A non-digit ending such as "Home" makes Convert throw, and
            // an empty or null levelTo throws too; the empty catch sends all of these Home. A name
            // ending in 4 that is not listed returns without loading anything.
            if (Convert.ToInt32(CasualDataEntity.levelTo.Substring(CasualDataEntity.levelTo.Length - 1, 1)) == 4)
            {
                switch (CasualDataEntity.levelTo)
                {
                    case "Level1_4":
                        Application.LoadLevel("Video");
                        break;
                    case "Level2_4":
                        Application.LoadLevel("Video");
                        break;
                    case "Level3_4":
                        Application.LoadLevel("Video");
                        break;
                    case "Level4_4":
                        Application.LoadLevel("Video");
                        break;
                    case "Level5_4":
                        Application.LoadLevel("Video");
                        break;
                }
                return;
            }
        }
        catch
        {
        }
        CasualDataEntity.levelTo = "Home";
        loadingScreen.gameObject.SetActive(true);
        StartCoroutine("LoadingLevel");
    }
    /// <summary>
    /// Flips the effects flag, pushes it to PreHome and the HUD, and stores it as 1 or 0 under
    /// "fx", the key and encoding Start reads.
    /// </summary>
    public void fxActive()
    {
        fxState = !fxState;
        StartCoroutine(PreHome.Instance.setFX(fxState));
        HUD.Instance.setFX(fxState);

        int state = fxState?1:0;
        PlayerPrefs.SetInt("fx",state);
    }
    /// <summary>
    /// Same pattern for background music under "music"; only PreHome is told here.
    /// </summary>
    public void musicActive()
    {
        musicState = !musicState;
        PreHome.Instance.setAudioBK(musicState);
        int state = musicState ? 1 : 0;
        PlayerPrefs.SetInt("music", state);
    }

    public bool isMusicActive()
    {
        return musicState;
    }
    public bool isFXActive()
    {
        return fxState;
    }
    /// <summary>
    /// Here level is the scene name and hides the field. levelTo is stored before the "Level1_1"
    /// check, so that name is still recorded when the first level goes straight to Video without
    /// the loading screen.
    /// </summary>
    public void ChangeLevel(string level)
    {
        
        CasualDataEntity.levelTo = level;
        Time.timeScale = 1;
        timer.ResetTimer();
        if (level == "Level1_1")
        {
            Application.LoadLevel("Video");
            return;
        }
        loadingScreen.gameObject.SetActive(true);
        StartCoroutine("LoadingLevel");
    }

    /// <summary>
    /// Loads the "Loading" scene first, so the old scene is gone before UnloadUnusedAssets frees
    /// what only it used; then levelTo loads. The loading camera stays on until LevelLoadComplete
    /// has set up the new scene.
    /// </summary>
    public IEnumerator LoadingLevel()
    {
        AsyncOperation async = Application.LoadLevelAsync("Loading");
        
        yield return async;
        Resources.UnloadUnusedAssets();
        async = Application.LoadLevelAsync(CasualDataEntity.levelTo);

        yield return async;
        LevelLoadComplete();
        loadingScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the checkpoint so the reload starts from the level start. hidePlayer2 runs in the
    /// same frame, since ChangeLevel only starts the asynchronous load.
    /// </summary>
    public void RestartLevel()
    {
        ScreenFade.Fade(Color.black, 0, 1, 0.5f, 0, false);

        CasualDataEntity.checkpointPosition = Vector3.zero;
        Time.timeScale = 1;
        hud.CloseLevelBoard();
        ChangeLevel(Application.loadedLevelName);
        PlayerManager.Instance.hidePlayer2();
    }

    public void RestartLevelCheckPoint()
    {
        ScreenFade.Fade(Color.black, 0, 1, 0.5f, 0, false);

        // Vector3.zero means no checkpoint, so a checkpoint exactly at the origin also reloads the
        // scene. Otherwise the player is restored in place with 3 health and reset HUD boards.
        // Both paths end by fading in from white and unpausing audio.
        if(CasualDataEntity.checkpointPosition == Vector3.zero)
        {
            ChangeLevel(Application.loadedLevelName);
        }
        else
        {
            // Stops every pending Invoke on this component, including a SaveGame still waiting
            // from LevelFinish.
            CancelInvoke();
            PlayerManager.Instance.stopHit();
            PlayerManager.Instance.canMove();
            level.health = 3;
            hud.gameOverClose();
            hud.play();
            hud.restartCoinBoard();
            hud.restartHeart();
            PlayerManager.Instance.changePosition(CasualDataEntity.checkpointPosition);
            PlayerManager.Instance.showPlayer();
            // Every fourth scene from index 8 is a boss level; loadedLevel-4 maps to 4, 8, 12, 16
            // or 20 for the five bosses.
            if((Application.loadedLevel-4)%4==0)
            {
                GameObject CheckB = GameObject.Find("BCheck");
                GameObject boss=null;
                switch(Application.loadedLevel-4)
                {
                    case 4:
                        boss = GameObject.Find("Robot");
                        RobotBoss robotB=boss.GetComponent<RobotBoss>();
                        robotB.enabled=true;
                        robotB.startLevelDelegate2();
                        setActiveRecursively(robotB.triggers,true);
                        break;
                    case 8:
                        boss = GameObject.Find("TankBoss");
                        boss.GetComponent<TankBoss>().restartObjects();
                        break;
                    case 12:
                        boss = GameObject.Find("BearBoss");
                        boss.GetComponent<BearBoss>().restartAll();
                        break;
                    case 16:
                        boss = GameObject.Find("LionBoss");
                        boss.GetComponent<LionBoss>().restartAll();
                        GameObject sandPos=GameObject.Find("SandBoss_P");
                        GameObject sandBoss=GameObject.Find("SandBoss");
                        if(sandBoss)
                        {
                            sandBoss.transform.position=sandPos.transform.position;
                            sandBoss.GetComponent<SandBoss>().restartSandBox();
                        }
                        break;
                    case 20:
                        boss = GameObject.Find("GoliathBoss");
                        boss.GetComponent<GoliathBoss>().restartAll();
                        break;
                }
                // Relies on one of the cases above having set boss. The boss goes back to the
                // BCheck marker and onto layer 15, whose collisions with layers 29 and 0 are
                // switched back on.
                boss.transform.localPosition=CheckB.transform.localPosition;
                boss.layer=15;
                Physics.IgnoreLayerCollision(15, 29, false);
                Physics.IgnoreLayerCollision(15, 0, false);
            }
        }
        ScreenFade.Fade(Color.white,1, 0, 0.3f, 0, false);
        AudioListener.pause = false;
    }
    /// <summary>
    /// Only BoxColliders are switched; the GameObjects keep their active state.
    /// GetComponentsInChildren without includeInactive also covers the root's own colliders but
    /// skips those on inactive children.
    /// </summary>
    public void setActiveRecursively(GameObject objects, bool state)
    {
        BoxCollider[] childCol=objects.GetComponentsInChildren<BoxCollider>();
        foreach(BoxCollider c in childCol)
        {
            c.enabled=state;
        }
    }

    //Level Complete
    public void LevelFinish()
    {
        // Stops the clock, records the coins taken this run as the level's collected coins and
        // turns off the level's tutorial.
        hud.ShowLevelBoard();
        timer.timerInit = false;
        level.currentLevel.coinsObtain = level.coinsDonePos;
        level.currentLevel.tutorialActive = false;

        //Save Score
        if(timer.timer<level.currentLevel.tiempo || level.currentLevel.tiempo==0 )
        {
            // tiempo 0 means no record yet, so the first finish always records. For example, a
            // stored 42.5 s beaten by a 38.1 s run is replaced and the new-score message shows.
            level.currentLevel.tiempo=timer.timer;
            hud.newScore();
        }
        // Unlocks the next level, if any, and saves after 3 seconds.
        if(level.levelIndex+1<logros.Count)
        {
            // For example, finishing levelIndex 3 of 20 records unlocks logros[4].
            logros[level.levelIndex + 1].isActiveLevel = true;
        }
        // SaveGame also writes currentLevel back into logros. A CancelInvoke in
        // RestartLevelCheckPoint within these 3 seconds drops the save.
        Invoke("SaveGame",3);
    }

    public void GameOver()
    {
        level.health = 0;
        hud.gameOver();
        PlayerManager.Instance.hidePlayer();
    }

    public void Pause()
    {
        // Only a timeScale of exactly 1 pauses; any other value, whether 0 or a slowed speed,
        // resumes through hud.play.
        if(Time.timeScale==1)
        {
            hud.pause();
        }else
        {
            hud.play();
        }
    }

    public void NextLevel()
    {
        // Names come from ReadSceneNames on this object, indexed by build index; from scene 9 the
        // next name is scenes[10]. The current scene therefore must not be the last one in the
        // list.
        var scenesNames = gameObject.GetComponent<ReadSceneNames>().scenes;
        // The next scene follows the current one in the scene list.
        var nextLevel = 1 + Application.loadedLevel;

        Debug.Log("nextLevel: " + scenesNames[nextLevel]);
        ChangeLevel(scenesNames[nextLevel]);
    }

    public void HintClose()
    {
        PlayerController.Instance.stopTutorial();
    }

    public void ShowHelp(string help)
    {
        // Int32.Parse throws on non-numeric text. The number becomes HelpManager's index into
        // ayudas.
        CasualDataEntity.helpToShow = Int32.Parse(help);
        ChangeLevel("TutorialWindow");
    }

    public void ButtonHelp(string button)
    {
        // A cached panel from an earlier scene compares equal to null once Unity has destroyed it,
        // so it is found again. Names other than Back, Next and Skip do nothing.
        if (CasualDataEntity.hm == null)
        {
            CasualDataEntity.hm = GameObject.Find("HelpManager").GetComponent<HelpManager>();
        }
        if (button == "Back")
        {
            CasualDataEntity.hm.Back();
        }
        else if (button == "Next")
        {
            CasualDataEntity.hm.Next();
        }
        else if (button == "Skip")
        {
            CasualDataEntity.hm.Skip();
        }
    }

    public void ButtonGallery(string button)
    {
        // Same lookup and dispatch as ButtonHelp, for the gallery's Back, Next and Quit.
        if (CasualDataEntity.gallery == null)
        {
            CasualDataEntity.gallery = GameObject.Find("Gallery").GetComponent<GalleryManager>();
        }
        if (button == "Back")
        {
            CasualDataEntity.gallery.Back();
        }
        else if (button == "Next")
        {
            CasualDataEntity.gallery.Next();
        }
        else if (button == "Quit")
        {
            CasualDataEntity.gallery.Quit();
        }
    }
    //Cuando el personaje recibe un golpe, se activa 
    public bool damage()
    {
        // Returns true when the hit is survived, and false when it is fatal or health was already
        // 0 (then nothing changes). For example, health 1 drops to 0, GameOver runs and false is
        // returned.
        if (level.health > 0)
        {
            level.health--;
            level.playerDamage = true;
            hud.healthAnimation(level.health);
            if (level.health <= 0)
            {
                GameOver();
                return false;
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Recomputes elapsed time from Time.time on every tick instead of summing steps. Time.time
    /// stops while timeScale is 0, so paused time is not counted.
    /// </summary>
    void CountTime()
    {
        //Tiempo final de nivel
        timer.timer = Time.time - timer.startTime;

        timer.timerText = ToTimeString(timer.timer);
    }

    /// <summary>
    /// Each coin's z is set to 0 to match how CoinDone records positions, then coins already in
    /// coinsObtain are removed by destroying their parent. Unity's Vector3 equality is approximate,
    /// so tiny float differences still match. The returned count becomes SetCurrentLevel's starting
    /// total.
    /// </summary>
    public int RemoveCoin()
    {
        //Eliminar Monedas
        GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
        List<GameObject> l = new List<GameObject>(coins.Length);
        l.AddRange(coins);

        foreach (GameObject o in l)
        {
            o.transform.position = new Vector3(o.transform.position.x, o.transform.position.y, 0);
            if (level.currentLevel.coinsObtain.Contains(o.transform.position))
                Destroy(o.transform.parent.gameObject);
        }

        return level.currentLevel.coinsObtain.Count;

    }

    public void CoinDone(Transform coinD)
    {
        level.coins++;
        hud.coinText.text = level.coins.ToString();
        hud.coinText.Commit();
        hud.coinAnimation();
        // Stored with z 0 so RemoveCoin can match this coin the next time the level loads.
        level.coinsDonePos.Add(new Vector3(coinD.position.x, coinD.position.y, 0));
    }
    public string ToTimeString(float time)
    {
        string timerText;

        // For example, 125.37 s gives minutes 2, seconds 5 and tenths floor(1253.7 % 10) = 3, so
        // the result is "02:05:03". The last field is tenths padded to two digits.
        int minutes = Mathf.FloorToInt(time / 60);
        int seconds = Mathf.FloorToInt(time % 60);
        int fraction = Mathf.FloorToInt((time * 10) % 10);

        timerText = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, fraction);
        return timerText;
    }


    public void ChangeCameraSpring(float val)
    {
        GameObject g = GameObject.Find("CamaraJuego");
        if (g)
        {
            CameraScrolling controlC = g.GetComponent<CameraScrolling>();
            controlC.springiness = val;
        }
    }

    public void SaveGame()
    {
        // Writes the current record back first, so the save holds this run; levelIndex must be
        // within logros.
        logros[level.levelIndex] = level.currentLevel;
        //Save

        // serialize to a byte array
        byte[] dataAsBytes = UnitySerializer.Serialize(logros);

        //convert to string
        String dataAsString = System.Convert.ToBase64String(dataAsBytes);

        // save the string to preferences.
        PlayerPrefs.SetString("Save", dataAsString);
    }

/// <summary>
/// Searches only the direct children of pRoot and returns the first name match or null. If
/// GameObject.Find returns null for pRoot, this throws.
/// </summary>
private GameObject FindChild(string pRoot, string pName)
	{
        Transform root = GameObject.Find(pRoot).GetComponent<Transform>();
		foreach (Transform child in root)
		{
			if (child.gameObject.name == pName)
			{
				return child.gameObject;
			}
		}
		return null;
	}

    public string GetLevelName(int i)
    {
        return gameObject.GetComponent<ReadSceneNames>().scenes[i];
    }

    /// <summary>
    /// Maps a scene name to its record by subtracting 5 from its scene index; the scene at index 7
    /// reads logros[2]. An unknown name returns 0, and only scenes at index 5 or above may be
    /// passed.
    /// </summary>
    public int GetCoinsInLevel(string s)
    {
        var x = 0;
        var scenesNames = gameObject.GetComponent<ReadSceneNames>().scenes;
        for (int i = 0; i < scenesNames.Length;i++)
        {
            if (scenesNames[i] == s)
            {
                // Playable levels begin at scene index 5, as in SetCurrentLevel.
                x = logros[i - 5].coinsObtain.Count;
                break;
            }
        }
        return x;
    }

    public void CameraFading()
    {
        ScreenFade.Fade(Color.white, 1, 0, 0.8f, 0, true);
    }
    public void SetCurrentLevel()
    {
        timer.ResetTimer();
        // Scene 5 is level 0. Earlier scenes give a negative index and leave the level state
        // alone. An index beyond logros keeps the previous currentLevel and coinsDonePos, and
        // their count is shown.
        level.levelIndex = Application.loadedLevel - 5;
        if (level.levelIndex >= 0)
        {
            //Init ints
            level.coins = 0;
            level.health = 3;

            if (level.levelIndex < logros.Count)
            {
                level.currentLevel = logros[level.levelIndex];
                level.playerDamage = false;


                //coins
                level.coinsDonePos = new List<Vector3>(level.currentLevel.coinsObtain);
                level.coins = RemoveCoin();

                CasualDataEntity.checkpointPosition = Vector3.zero;
            }

            //Coins
            hud.coinText.text = (level.coinsDonePos.Count).ToString();
            hud.coinText.Commit();
        }
    }

    public void CheckPoint(Transform t)
    {
        Movement.Instance.checkpoint();
        level.david.SendMessage("ChangeSpawnpoint", t);
    }

    public void SubmitScore(string levelId)
    {
    }

    public void CheckOption(string opt)
    {
        // Flips one flag and updates its on-screen toggle; any other string does nothing.
        switch(opt)
        {
            case "sound":
                options[0] = options[0] ? false : true;
                CheckState soundB = GameObject.Find("CheckMusic").GetComponent<CheckState>();
                soundB.ChangeState(options[0]);
                break;
            case "sfx":
                options[1] = options[1] ? false : true;
                CheckState sfxB = GameObject.Find("CheckSFX").GetComponent<CheckState>();
                sfxB.ChangeState(options[1]);
                break;
        }
    }

    public void HomeOptions()
    {
        //Desplazamiento a Options
        Camera mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        // Slides the main camera to x = -1010 over 0.8 s, keeping y and z; HomeBack returns it to
        // x = 440.
        iTween.MoveTo(mainCam.gameObject, new Vector3(-1010, mainCam.gameObject.transform.position.y, mainCam.gameObject.transform.position.z), 0.8f);
    }

    IEnumerator HomePlay()
    {
        ScreenFade.Fade(Color.black,0,1,0.5f,0,false);
        // Waits slightly longer than the 0.5 s fade, so the screen is fully black before the scene
        // changes.
        yield return new WaitForSeconds(.6f);
        ChangeLevel("Home");
    }
    public void PreHomeDelegate()
    {
        ChangeLevel("PreHome");
    }

    public void HomeBack()
    {
        Camera mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        iTween.MoveTo(mainCam.gameObject, new Vector3(440, mainCam.gameObject.transform.position.y, mainCam.gameObject.transform.position.z), 0.8f);
    }

    public void LoadLevelButton(string level)
    {
        tagLevel = level;
        if (zoomPanCamera == null)
        {
            zoomPanCamera = GameObject.Find("Background").GetComponent<ZoomPanCamera>();
        }
        // Subtracting Vector3.down adds 13 to y; a button at (100, 20, 0) targets (100, 33, 0).
        zoomPanCamera.LoadLevelButton(level, GameObject.Find(level).transform.position - Vector3.down * 13);
    }

    public void LoadLevelButtonSelector()
    {
        ChangeLevel(tagLevel);
    }

    private void ChangeLanguage()
    {
        //get current language
        int j = 0;
        // Cycles English, Spanish, Korean, then back to English. A current language not in the
        // list, such as French, leaves j at 0, so Spanish comes next. The lowercase name stored
        // below is the form Start reads.
        for (int i=0; i < languages.Count; i++)
        {
            if(LanguageManager.CurrentLanguage == languages[i])
            {
                j = i;
            }
        }

        //get next language
        if(j+1 >= languages.Count)
        {
            LanguageManager.LoadLanguageFile(languages[0]);
        }else
        {
            LanguageManager.LoadLanguageFile(languages[j+1]);
        }

        PreHome.Instance.translateTittles();

        //cambiar loading
        loadingMessage.text = LanguageManager.GetText("Loading");
        loadingMessage.Commit();

        //save preferences
        string language=string.Empty;
        switch(LanguageManager.CurrentLanguage)
        {
            case Language.Spanish:
                language = "spanish";
                break;
            case Language.English:
                language = "english";
                break;
            case Language.French:
                language = "french";
                break;
            case Language.Korean:
                language = "korean";
                break;
        }
        PlayerPrefs.SetString("lang",language);
    }
    public IEnumerator playCinematic(int code)
    {
        string cinematicName="cinematic_";
        // Codes 1 to 5 give "cinematic_1" to "cinematic_5"; any other code leaves the bare prefix.
        switch(code)
        {
            case 1: cinematicName+="1"; break;
            case 2: cinematicName += "2"; break;
            case 3: cinematicName += "3"; break;
            case 4: cinematicName += "4"; break;
            case 5: cinematicName += "5"; break;
        }
        
        Debug.Log(cinematicName); 
        Handheld.PlayFullScreenMovie(cinematicName, Color.black, FullScreenMovieControlMode.CancelOnInput);
 
        yield return new WaitForEndOfFrame();

        // Scene index 24 goes to credits; every other scene goes home.
        if (Application.loadedLevel - 4 == 20)
        {
            credits();
        }
        else
        {
            ToHome();
        }
    }
	
	void credits()
	{
		
	}
	
	void playVideo()
	{
		Video video = GameObject.Find("Video").GetComponent<Video>(); 
		// The coroutine runs on this object that survives scene loads, not on the Video component.
		StartCoroutine(video.playVideo());
	}
}
