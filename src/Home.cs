/*
 * Drives the level-select world map. Awake hides the info box and the player and applies the sound
 * settings. Start lays out the menu widgets by screen fractions and calls loadCoins, which walks
 * the saved achievement list, sums coins, locks or unlocks each level button and picks the last
 * reached level as actualPosition. lastPosition then marks that level with the tag, and after a
 * delay enableButton reveals it with a scale tween. Each LateUpdate names the island nearest the
 * background camera, showInfo opens or closes the info box for a tapped level, and loadLevel
 * starts the level it last opened.
 */
using System;
using UnityEngine;

public class Home : MonoBehaviour
{
    /// <summary>
    /// Cached singleton, filled by the Instance getter and cleared again in OnApplicationQuit.
    /// </summary>
    static public Home instance = null;//instance of Home class

    private GameManager gameManager;
    public GameObject startPoint; //level who start the nivel
    public GameObject davidTag;//tag to flash in position of start point
    /// <summary>
    /// Level button treated as the current level: it starts as startPoint, loadCoins replaces it
    /// with the last active level, and lastPosition2 may move it back one level.
    /// </summary>
    private GameObject actualPosition;//actual position 
    private ZoomPanCamera zoomPanCamera;//camera background behavor

    private bool showLevelInfo;//control  var
    public Camera menuCamera; //menu camera
    public Camera backgroundCamera; //camara background
    public GameObject[] islands; //islands in the level
    /// <summary>
    /// Island whose name LevelTittle shows; 0 while the world title is shown, so the next island
    /// change retitles.
    /// </summary>
    private int actualIslandId;
    private float imageWidth;
    private float imageHeight;
    private float coinImageWidth;
    private float coinImageHeight;
    private float imageLevelWidth;
    private float imageLevelHeight;
    private Vector2 coinPosition;
    public GUISkin guiSkin;
    private float fontSize;
    private string levelName;
    /// <summary>
    /// Scene name stored by showInfo and loaded by loadLevel.
    /// </summary>
    private string nextLevel;
    /// <summary>
    /// Coins gained in the level opened by showInfo; enabledCoins shows at most three of them.
    /// </summary>
    private int coinsLevel;
    /// <summary>
    /// Sum of coins over active levels, built by loadCoins and used for the boss unlock thresholds.
    /// </summary>
    private int coinsTotal;
    public tk2dTextMesh coinsCounter; //text in world gui
    public tk2dButton backButton;// button to show the world again
    public tk2dTextMesh backButtonTittle;// tittle of back button
    public GameObject coinsCounterImage; //image of coins obtain
    public tk2dTextMesh LevelTittle;//tittle of the actual level
    public tk2dTextMesh Message;// system message

    public tk2dAnimatedSprite buttonLightEffect;
    public GameObject levelSelectorBox; //image of the info box
    public tk2dSprite[] coins;  //coin in box image
    public tk2dTextMesh levelTittleBox; //level tittle in info box
    public tk2dTextMesh timmerBox; //best time in info box
    public tk2dSprite levelSelectorImage; //background of the info box
    public tk2dSprite levelImage; //level icon
    /// <summary>
    /// Image placement and scale for normal levels, captured in Start from the scene setup.
    /// </summary>
    Vector3 scaleSpriteImage;
    Vector3 defaultSpritePosition;

    /// <summary>
    /// Fixed placement and scale used for boss level images.
    /// </summary>
    Vector3 scaleNewSpriteImage;
    Vector3 defaultNewSpritePosition;

    public tk2dButton playButton;
    public AudioSource soundEffect;

    private void OnApplicationQuit()
    {
        instance = null;
    }
    //read de instance of home and check if it is null, if the instance does not exist, create a new home
    public static Home Instance
    {
        // When the static is empty, it looks up the component on the scene object named Home2.
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("Home2").GetComponent<Home>();
                if (instance == null)
                {
                    instance = new GameObject("Home2").AddComponent<Home>();
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
        levelSelectorBox.SetActive(false);
        gameManager = GameManager.Instance;
        zoomPanCamera = GameObject.Find("Background").GetComponent<ZoomPanCamera>();
        PlayerController player = PlayerController.Instance;
        // Moves the player far to the left and deactivates it, so it does not show on the map.
        player.gameObject.transform.position = new Vector3(-3000, 0, 0);

        player.gameObject.SetActive(false);


        // With effects off, the info box sound is muted and the play button loses its press sound.
        if (!gameManager.isFXActive())
        {
            soundEffect.volume = 0;
            playButton.buttonDownSound = null;
        }
        if (!gameManager.isMusicActive())
        {
            menuCamera.GetComponent<AudioSource>().Stop();
        }
    }

    private void Start()
    {

        HUD.Instance.unenabled(false);
        
        // Clears the global audio pause; AudioListener.pause is static, so a pause set in another
        // scene would otherwise carry over.
        AudioListener.pause = false;

        actualPosition = startPoint;
        // Label font scales with width; a 900 pixel wide screen gives 20.
        guiSkin.label.fontSize = Screen.width/45;

        // Screen fractions use integer division before conversion. Only x of the first point and y
        // of the second are kept, so the back button sits one tenth of the width and one ninth of
        // the height from the bottom left. Every widget reuses the back button's z.
        backButton.transform.position = new Vector3(
            menuCamera.ScreenToWorldPoint((Screen.width / 10) * Vector3.right).x,
            menuCamera.ScreenToWorldPoint((Screen.height / 9) * Vector3.up).y,
            backButton.transform.position.z);

        // Coin counter sits one ninth in from the top right corner.
        coinsCounterImage.transform.position = new Vector3(
             menuCamera.ScreenToWorldPoint((Screen.width - Screen.width / 9) * Vector3.right).x,
            menuCamera.ScreenToWorldPoint((Screen.height - Screen.height / 9) * Vector3.up).y,
            backButton.transform.position.z);
        

        LevelTittle.transform.position = new Vector3(
            menuCamera.ScreenToWorldPoint((Screen.width / 2) * Vector3.right).x,
            menuCamera.ScreenToWorldPoint((Screen.height - Screen.height / 9) * Vector3.up).y,
            backButton.transform.position.z);

        backButtonTittle.text = LanguageManager.GetText("Back");
        backButtonTittle.Commit();

        levelName = "Level";
        Message.gameObject.SetActive(false);

        // Sets coinsTotal, locks or unlocks the buttons and picks actualPosition before the tag
        // animation starts.
        loadCoins();

        int level_box_sizeY = 60;

        // The box sits (60 - MaxZoom) * 5 pixels below screen centre; for example, MaxZoom 40
        // gives 100 pixels.
        levelSelectorBox.transform.position = new Vector3(
           menuCamera.ScreenToWorldPoint((Screen.width / 2) * Vector3.right).x,
           menuCamera.ScreenToWorldPoint((Screen.height / 2f - (level_box_sizeY-zoomPanCamera.MaxZoom)*5)* Vector3.up).y,
           backButton.transform.position.z);

        // Captures the normal level image placement so showInfo can restore it after showing a
        // boss level.
        defaultSpritePosition = levelImage.gameObject.transform.localPosition;
        scaleSpriteImage = levelImage.scale;

        defaultNewSpritePosition = new Vector3(0.05f,0.51f,-5);
        scaleNewSpriteImage = new Vector3(13.8f,14.2f,1);

        ScreenFade.Fade(Color.black, 1f, 0f, 0.4f);

    }

    private void LateUpdate()
    {
        // Only islands within 1000 units of the background camera count. level is the index plus
        // one, so 0 means no island is near.
        if (islands == null)
            return;
        if (islands.Length > 0)
        {
            int level = 0;
            float actualDistance;
            float maxminDistance = 1000;

            for (int i = 0; i < islands.Length; i++)
            {
                actualDistance = Vector3.Distance(backgroundCamera.transform.position, islands[i].transform.position);
                if (actualDistance < maxminDistance)
                {
                    maxminDistance = actualDistance;
                    level = i + 1;
                }
            }
            showIslandTittle(level);
        }
    }

    private void showIslandTittle(int islandId)
    {
        // At an orthographic size of exactly 40 the world title is shown and actualIslandId is
        // reset, so zooming back in retitles even the same island.
        if (backgroundCamera.orthographicSize == 40 && islandId != 0)
        {
            levelName = LanguageManager.GetText("World");
            actualIslandId = 0;
            LevelTittle.text = levelName;
            LevelTittle.Commit();

        }
        else if (islandId.ToString() != string.Empty && islandId != 0 && islandId != actualIslandId)
        {
            // The title is committed only when the nearest island differs from the one already
            // shown.
            levelName = LanguageManager.GetText("Island" + islandId);
            actualIslandId = islandId;
            LevelTittle.text = levelName;
            LevelTittle.Commit();
        }
    }

    /// <summary>
    /// Enables the named button; an object with that name must exist.
    /// </summary>
    private void unlockLevel(string level)
    {
        GameObject newLevelButton = GameObject.Find(level);
        tk2dButton levelButton = newLevelButton.GetComponent<tk2dButton>();
        levelButton.enabled = true;
    }

    /// <summary>
    /// Type 0 also swaps the sprite to lock. Type 1 only disables the button and is used for boss
    /// levels below their coin threshold.
    /// </summary>
    private void lockLevel(string level, int type= 0)
    {
        GameObject newLevelButton = GameObject.Find(level);
        if (newLevelButton)
        {
            tk2dButton levelButton = newLevelButton.GetComponent<tk2dButton>();
            levelButton.enabled = false;
            if (type == 0)
            {
                tk2dSprite levelSprite = newLevelButton.GetComponent<tk2dSprite>();
                levelSprite.spriteId = levelSprite.GetSpriteIdByName("lock");
            }
        }
    }

    private void loadCoins()
    {
        string levelName = string.Empty;
        int levelDiscover = 1;
        LogrosEntity logro = new LogrosEntity();

        // Walks the scene count minus 6 entries of logros. Entry i maps to Level(i/4+1)_(i%4+1);
        // for example, i = 5 gives Level2_2.
        for (int i = 0; i < ReadSceneNames.Instance.scenes.Length - 6; i++)
        {
            logro = gameManager.logros[i];
            levelName = "Level" + (i / 4 + 1) + "_" + ((i - (i / 4) * 4) + 1);

            if (!logro.isActiveLevel)
            {
                // Every fourth entry is a boss level, opened by total coins: 5, 14, 22, 30 and 40
                // for worlds 1 to 5. coinsTotal here holds only coins from active entries before
                // i.
                if ((i + 1) % 4 == 0)
                {
                    switch (i / 4 + 1)
                    {
                        case 1:
                            if (coinsTotal >= 5)
                                unlockLevel(levelName);
                            else lockLevel(levelName, 1);
                            break;
                        case 2:
                            if (coinsTotal >= 14)
                                unlockLevel(levelName);
                            else
                                lockLevel(levelName, 1);
                            break;
                        case 3:
                            if (coinsTotal >= 22)
                                unlockLevel(levelName);
                            else
                                lockLevel(levelName, 1);
                            break;
                        case 4:
                            if (coinsTotal >= 30)
                                unlockLevel(levelName);
                            else
                                lockLevel(levelName, 1);
                            break;
                        case 5:
                            if (coinsTotal >= 40)
                                unlockLevel(levelName);
                            else
                                lockLevel(levelName, 1);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Other inactive levels get the lock sprite and a disabled button.
                    lockLevel(levelName, 0);
                }
            }
            else
            {

                // Active levels add their coins and move actualPosition and levelDiscover forward,
                // so both end on the last active entry.
                coinsTotal += logro.coinsObtain.Count;
                actualPosition = GameObject.Find(levelName);
                levelDiscover = i;
            }
        }
        coinsCounter.text = coinsTotal.ToString();
        coinsCounter.Commit();

        // The camera defaults to the level before the last active one. If index 0 was last,
        // levelDiscover becomes -1, which gives Level1_0; that is not found, so Level1_1 is used.
        levelDiscover--;
        GameObject actualLevelSelect = GameObject.Find("Level" + (levelDiscover / 4 + 1) + "_" + ((levelDiscover - (levelDiscover / 4) * 4) + 1));
        if (actualLevelSelect)
            zoomPanCamera.defaultPosition(actualLevelSelect.transform.position);
        else
            zoomPanCamera.defaultPosition(GameObject.Find("Level1_1").transform.position);

        // Uses actualPosition and coinsTotal, both set above.
        lastPosition();
    }

    private void lastPosition()
    {
        // When the current level passes isEnabled, it gets the lock sprite, the tag is placed 6
        // units above it, the camera moves there and the tag bobs 1.2 units. enableButton then
        // reveals the button 1.4 seconds later.
        if (isEnabled())
        {
            tk2dSprite levelSprite = actualPosition.GetComponent<tk2dSprite>();
            levelSprite.spriteId = levelSprite.GetSpriteIdByName("lock");

            davidTag.transform.position = new Vector3(actualPosition.transform.position.x, actualPosition.transform.position.y + 6, davidTag.transform.position.z);
            zoomPanCamera.moveTo(actualPosition.transform.position);

            iTween.MoveTo(davidTag.gameObject, iTween.Hash(
                "name", "tag",
                "y", davidTag.transform.localPosition.y + 1.2f,
                "time", 0.8f,
                "looptype", iTween.LoopType.pingPong,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutSine)
                );
            Invoke("enableButton", 1.4f);
        }
        else
        {
            // A boss level still under its threshold sends the tag to that world's third level
            // instead.
            lastPosition2();
        }
    }

    private void lastPosition2()
    {
        tk2dButton actualLevelButton = actualPosition.GetComponent<tk2dButton>();
        string name = actualLevelButton.gameObject.name;
        // Replaces the last character with 3, so Level2_4 becomes Level2_3. Names ending in _3
        // pass isEnabled, so the recursion stops after one step.
        name = name.Substring(0, name.Length - 1);
        name += "3";
        actualPosition = GameObject.Find(name);

        lastPosition();
    }

    private bool isEnabled()
    {
        // Returns false and disables the button only for a boss level whose coin threshold, the
        // same as in loadCoins, is not met; every other name passes.
        tk2dButton actualLevelButton = actualPosition.GetComponent<tk2dButton>();
        string levelName = actualLevelButton.gameObject.name;
        switch (levelName)
        {
            case "Level1_4":
                if (coinsTotal < 5)
                {
                    lockLevel(levelName, 1);
                    return false;
                }
                break;
            case "Level2_4":
                if (coinsTotal < 14)
                {
                    lockLevel(levelName, 1);
                    return false;
                }
                break;
            case "Level3_4":
                if (coinsTotal < 22)
                {
                    lockLevel(levelName, 1);
                    return false;
                }
                break;
            case "Level4_4":
                if (coinsTotal < 30)
                {
                    lockLevel(levelName, 1);
                    return false;
                }
                break;
            case "Level5_4":
                if (coinsTotal < 40)
                {
                    lockLevel(levelName, 1);
                    return false;

                }
                break;
            default:
                break;
        }
        return true;
    }

    private void enableButton()
    {
        // Shrinks the button in 0.1 seconds. While it is hidden, the lock sprite set by
        // lastPosition is swapped for the boss or normal sprite, and then the button grows back
        // after a 0.3 second delay.
        iTween.ScaleTo(actualPosition, Vector3.zero, 0.1f);
        tk2dButton actualLevelButton = actualPosition.GetComponent<tk2dButton>();
        actualLevelButton.enabled = true;
        if (actualLevelButton.GetComponent<tk2dSprite>().spriteId == actualPosition.GetComponent<tk2dSprite>().GetSpriteIdByName("lock"))
        {
            switch (actualLevelButton.gameObject.name)
            {
                case "Level1_4":
                case "Level2_4":
                case "Level3_4":
                case "Level4_4":
                case "Level5_4":
                    actualLevelButton.GetComponent<tk2dSprite>().spriteId = actualPosition.GetComponent<tk2dSprite>().GetSpriteIdByName("butt_boss");
                    break;
                default:
                    actualLevelButton.GetComponent<tk2dSprite>().spriteId = actualPosition.GetComponent<tk2dSprite>().GetSpriteIdByName("butt_1");
                    break;
            }
        }

        iTween.ScaleTo(actualPosition, iTween.Hash("scale", Vector3.one, "time", 0.2f, "delay", 0.3f));
        // Copies the level's message parameter so tapping the tag acts like tapping that level.
        davidTag.GetComponent<tk2dButton>().messageParameter = actualLevelButton.messageParameter;
    }

    /// <summary>
    /// Opening returns true. Closing returns false and leaves the box open when the touch is near
    /// screen centre, within a quarter of the width and two thirds of the height; on an 800 pixel
    /// screen that is x from 300 to 500.
    /// </summary>
    public bool showInfo(bool state, string level, Vector2 touchPosition)
    {
        showLevelInfo = state;

        if (showLevelInfo)
        {
            soundEffect.Play();
            levelSelectorBox.SetActive(true);
            iTween.ScaleTo(levelSelectorBox, iTween.Hash(
                "scale", Vector3.one * 1,
                "delay", 0f,
                "time", 0.8f)
                );
            levelImage.spriteId = levelImage.GetSpriteIdByName(level);
            iTween.ScaleTo(LevelTittle.gameObject, iTween.Hash(
                "scale", Vector3.one * 0,
                "delay", 0f,
                "time", 0.3f)
                );
            iTween.ScaleTo(coinsCounterImage.gameObject, iTween.Hash(
                "scale", Vector3.one * 0,
                "delay", 0f,
                "time", 0.3f)
                );
            iTween.ScaleTo(backButton.gameObject, iTween.Hash(
                "scale", Vector3.one * 0,
                "delay", 0f,
                "time", 0.3f)
                );

            backButton.enabled = false;

            levelName = LanguageManager.GetText(level);
            nextLevel = level;

            // The achievement entry index is the scene index minus 5.
            LogrosEntity logro = gameManager.logros[ReadSceneNames.Instance.findScene(level) - 5];

            coinsLevel = logro.coinsObtain.Count;
            timmerBox.text = gameManager.ToTimeString(logro.tiempo);
            timmerBox.Commit();

            // The tag is hidden and does not respond to taps while the box is open.
            davidTag.gameObject.renderer.enabled = false;
            davidTag.GetComponent<tk2dButton>().enabled = false;

            // Boss levels use the boss box, a fixed image placement and no coins; other levels
            // restore the captured placement and show coinsLevel coins.
            switch (level)
            {
                case "Level1_4":
                case "Level2_4":
                case "Level3_4":
                case "Level4_4":
                case "Level5_4":
                    levelSelectorImage.SetSprite("level_boss_box");
                    levelImage.gameObject.transform.localPosition = defaultNewSpritePosition;
                    levelImage.scale = scaleNewSpriteImage;
                    disabledCoins();
                    break;
                default:
                    levelSelectorImage.SetSprite("level_select_box");
                    levelImage.gameObject.transform.localPosition = defaultSpritePosition;
                    levelImage.scale = scaleSpriteImage;
                    enabledCoins(coinsLevel);
                    break;

            }
            levelTittleBox.text =  levelName;
            levelTittleBox.Commit();
        }
        else
        {
            Vector3 touchPositionVector = new Vector3(touchPosition.x, touchPosition.y, 0);
            Vector3 middleOfScreen = new Vector3(Screen.width/2, Screen.height/2, 0);
            if (Math.Abs(touchPositionVector.x - middleOfScreen.x) < Screen.width / 8 && Math.Abs(touchPositionVector.y - middleOfScreen.y) < Screen.height / 3)
            {
                return false;
            }

            LevelTittle.gameObject.renderer.enabled = true;

            davidTag.gameObject.renderer.enabled = true;
            davidTag.GetComponent<tk2dButton>().enabled = true;

            // coins must hold at least three sprites.
            for (int i = 0; i < 3; i++)
            {
                coins[i].gameObject.renderer.enabled = false;
            }

            iTween.ScaleTo(levelSelectorBox, iTween.Hash(
                "scale", Vector3.one*0,
                "delay", 0f,
                "time", 0.4f)
                );
            iTween.ScaleTo(LevelTittle.gameObject, iTween.Hash(
                "scale", Vector3.one * 1,
                "delay", 0f,
                "time", 0.3f)
                );

            iTween.ScaleTo(coinsCounterImage.gameObject, iTween.Hash(
                "scale", Vector3.one * 1,
                "delay", 0f,
                "time", 0.3f)
                );
            iTween.ScaleTo(backButton.gameObject, iTween.Hash(
                "scale", Vector3.one * 1,
                "delay", 0f,
                "time", 0.3f)
                );
            backButton.enabled = true;

            return true;
        }


        return true;
    }

    public void enabledCoins(int coinsNum)
    {
        // Clears all three coins, then shows the first coinsNum of them, at most three; 0 or less
        // shows none.
        disabledCoins();

        if (coinsNum >= 1)
        {
            coins[0].gameObject.renderer.enabled = true;
        }
        if (coinsNum >= 2)
        {
            coins[1].gameObject.renderer.enabled = true;
        }
        if (coinsNum >= 3)
        {
            coins[2].gameObject.renderer.enabled = true;
        }
    }

    public void disabledCoins()
    {
        coins[0].gameObject.renderer.enabled = false;
        coins[1].gameObject.renderer.enabled = false;
        coins[2].gameObject.renderer.enabled = false;
    }
	public void loadLevel(){
        showLevelInfo = false;
	    // Changes to the scene name stored by the last showInfo call.
	    gameManager.ChangeLevel(nextLevel);

	}

}
