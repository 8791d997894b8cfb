/*
 * Drives the game's start, main menu, options, scene changes, video and map through Host by
 * pressing named objects, feeding touches and stepping frames or seconds. It then asserts on scene
 * names, GameManager progress, LanguageManager texts, sprites and PlayerPrefs. Every test starts
 * from the reset world that GameTest's constructor prepares. Most reach the menu through Menu,
 * which boots and requires PreHome, and the map tests go on through Map, which fills progress,
 * presses Play and ends the map's own camera move. The helpers at the end look objects up by name
 * with GameObject.Find, so a renamed object makes them throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Serialization;
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
    [Fact]
    public void BootLoadsSavedLanguageAndProgressThenGoesToVideo()
    {
        // Builds one progress entry per level and stores it with UnitySerializer and Base64 under
        // "Save", the same encoding LevelTests.Saved reads back.
        List<LogrosEntity> saved = new List<LogrosEntity>();
        for (int i = 0; i < Scenes.LevelCount; i++)
        {
            saved.Add(new LogrosEntity());
        }
        // Only the first two levels are unlocked, and entry 1 also holds three coin positions
        // whose order is checked after loading.
        saved[0].isActiveLevel = true;
        saved[1].isActiveLevel = true;
        saved[1].coinsObtain.AddRange(new[] { new Vector3(1, 2, 0), new Vector3(3, 4, 0), new Vector3(5, 6, 0) });
        PlayerPrefs.SetString("lang", "spanish");
        PlayerPrefs.SetString("Save", System.Convert.ToBase64String(UnitySerializer.Serialize(saved)));

        Scenes.Register();
        // Scene 1 is loaded directly and one frame runs. By then GameManager must already hold the
        // saved language and progress, and HUD must exist.
        Application.LoadLevel(1);
        Host.Frame();
        List<string> scenes = new List<string>();

        GameManager gm = GameManager.Instance;
        Assert.Equal(Language.Spanish, LanguageManager.CurrentLanguage);
        Assert.True(gm.logros[1].isActiveLevel);
        Assert.Equal(3, gm.logros[1].coinsObtain.Count);
        Assert.Equal(new Vector3(3, 4, 0), gm.logros[1].coinsObtain[1]);
        Assert.NotNull(HUD.instance);
        // Records each scene name the first time it appears over 100 frames, so the list gives the
        // order of distinct scenes, not how long each lasted.
        for (int i = 0; i < 100; i++)
        {
            Host.Frame();
            if (!scenes.Contains(Application.loadedLevelName))
            {
                scenes.Add(Application.loadedLevelName);
            }
        }
        // On the first start the video goes straight on to the main menu.
        Assert.Equal(new List<string> { "Video", "Loading", "PreHome" }, scenes);
        // Reaching PreHome from boot plays no movie.
        Assert.Empty(Host.MoviesPlayed);
        NoErrors();
    }

    [Theory]
    [InlineData("spanish", SystemLanguage.English, Language.Spanish)]
    [InlineData("", SystemLanguage.French, Language.French)]
    [InlineData("", SystemLanguage.Korean, Language.Korean)]
    [InlineData("", SystemLanguage.German, Language.English)]
    [InlineData("English", SystemLanguage.Spanish, Language.English)]
    public void BootPicksSavedLanguageElseSystemLanguageAndShowsItsTexts(string saved, SystemLanguage system, Language expected)
    {
        // An empty saved value leaves no "lang" key, so the system language decides. German has no
        // translation and falls back to English, and a stored "English" wins over a Spanish
        // system.
        if (saved != "")
        {
            PlayerPrefs.SetString("lang", saved);
        }
        Host.SystemLanguage = system;
        Menu();
        Assert.Equal(expected, LanguageManager.CurrentLanguage);
        // PlayText must equal the current translation of "Play". For any language but English it
        // must also differ from the key itself.
        string play = Text("PlayText");
        Assert.Equal(LanguageManager.GetText("Play"), play);
        if (expected != Language.English)
        {
            Assert.NotEqual("Play", play);
        }
        NoErrors();
    }

    [Theory]
    [InlineData("Music", false, true)]
    [InlineData("SFX", true, false)]
    public void SoundOptionsAreSavedEachOnItsOwnAndKeptAfterRestart(string toggle, bool music, bool fx)
    {
        // A unique temp file per run keeps the two cases from sharing prefs. Host.PrefsFile sends
        // PlayerPrefs there, so they can be read again after Host.Reset.
        string prefs = Path.Combine(Path.GetTempPath(), "flow-prefs-" + Guid.NewGuid() + ".txt");
        Host.PrefsFile = prefs;
        GameManager gm = Menu();
        Assert.True(GameObject.Find("PreHome").GetComponent<PreHome>().musicBK.isPlaying);
        // Pressing "Music" should turn off music only and "SFX" effects only, as the InlineData
        // pairs give.
        Press(toggle);
        Host.Step(0.1f);
        // Run 0 checks the state right after the press, and run 1 checks it after a restart from
        // the same file; both must agree. Only the pressed option writes a key, as the HasKey
        // checks show.
        for (int run = 0; run < 2; run++)
        {
            PreHome menu = GameObject.Find("PreHome").GetComponent<PreHome>();
            Assert.Equal(music, gm.isMusicActive());
            Assert.Equal(fx, gm.isFXActive());
            Assert.Equal(music, menu.musicBK.isPlaying);
            Assert.Equal(IdOf(music ? "butt_on" : "butt_off"), menu.buttonMusic.spriteId);
            Assert.Equal(IdOf(fx ? "butt_on" : "butt_off"), menu.buttonFX.spriteId);
            // The effects option sets the volume of both the menu's Play button and the HUD pause
            // button: 1 when on, 0 when off.
            Assert.Equal(fx ? 1f : 0f, GameObject.Find("Play").GetComponent<AudioSource>().volume);
            Assert.Equal(fx ? 1f : 0f, HUD.Instance.pauseButton.GetComponent<AudioSource>().volume);
            Assert.Equal(toggle == "Music", PlayerPrefs.HasKey("music"));
            Assert.Equal(toggle == "SFX", PlayerPrefs.HasKey("fx"));
            NoErrors();

            // The game is started again with the options kept in the file.
            Host.Reset();
            // PrefsFile is set again after Reset so the new start reads the file written before.
            Host.PrefsFile = prefs;
            Scenes.Register();
            gm = Menu();
            Host.Step(0.1f);
        }
        File.Delete(prefs);
    }

    [Theory]
    [InlineData("english", Language.Spanish, "spanish")]
    [InlineData("spanish", Language.Korean, "korean")]
    [InlineData("korean", Language.English, "english")]
    [InlineData("french", Language.Spanish, "spanish")]
    public void LanguageButtonCyclesRetranslatesAndSaves(string saved, Language next, string savedNext)
    {
        // Each press moves one step in the cycle english, spanish, korean, english; a stored
        // "french" steps to spanish.
        PlayerPrefs.SetString("lang", saved);
        GameManager gm = Menu();
        string before = Text("PlayText");
        Press("Language");
        Assert.Equal(next, LanguageManager.CurrentLanguage);
        // The new language is saved at once in lower case. The menu texts and the loading message
        // are retranslated without a scene change.
        Assert.Equal(savedNext, PlayerPrefs.GetString("lang"));
        Assert.NotEqual(before, Text("PlayText"));
        Assert.Equal(LanguageManager.GetText("Play"), Text("PlayText"));
        Assert.Equal(LanguageManager.GetText("Language"), Text("LanguageText"));
        Assert.Equal(LanguageManager.GetText("Loading"), gm.loadingMessage.text);
        NoErrors();
    }

    [Fact]
    public void OptionsPanelSlidesInAndBackOut()
    {
        Menu();
        Transform cam = GameObject.Find("Main Camera").transform;
        Press("Options");
        Host.Step(1f);
        // The camera's x is compared to two decimals after one second of movement each way.
        Assert.Equal(-1010f, cam.position.x, 2);
        Press("Back");
        Host.Step(1f);
        Assert.Equal(440f, cam.position.x, 2);
        NoErrors();
    }

    [Theory]
    [InlineData("CheckMusic", 0)]
    [InlineData("CheckSFX", 1)]
    public void OptionCheckboxesToggleTheirOptionAndLook(string check, int option)
    {
        GameManager gm = Menu();
        // In gm.options, index 0 is the music flag and 1 the effects flag. Pressing one checkbox
        // must leave the other true.
        tk2dButton button = GameObject.Find(check).GetComponent<tk2dButton>();
        Press(check);
        Assert.False(gm.options[option]);
        Assert.True(gm.options[1 - option]);
        // The checkbox's sprite id is compared as a literal after each press, and the button's up
        // or down sprite name follows the option state.
        Assert.Equal(13, Sprite(check));
        Assert.Equal("butt_off", button.buttonUpSprite);
        Press(check);
        Assert.True(gm.options[option]);
        Assert.Equal(14, Sprite(check));
        Assert.Equal("butt_on", button.buttonDownSprite);
        NoErrors();
    }

    [Theory]
    [InlineData("Home")]
    [InlineData("PreHome")]
    [InlineData("TutorialWindow")]
    [InlineData("Gallery")]
    [InlineData("Level1_2")]
    public void SceneChangeShowsLoadingThenTheTargetThenItsOwnStep(string target)
    {
        GameManager gm = Menu();
        // ChangeLevel must show the loading screen at once, before any frame runs.
        gm.ChangeLevel(target);
        Assert.True(gm.loadingScreen.gameObject.activeSelf);
        List<string> seen = new List<string>();
        // Frames run while the loading screen is up, at most 100. A name is recorded only when it
        // differs from the last one, so the list is the sequence of scenes passed through.
        for (int i = 0; i < 100 && gm.loadingScreen.gameObject.activeSelf; i++)
        {
            Host.Frame();
            if (seen.Count == 0 || seen[seen.Count - 1] != Application.loadedLevelName)
            {
                seen.Add(Application.loadedLevelName);
            }
        }
        Assert.False(gm.loadingScreen.gameObject.activeSelf);
        Assert.Equal(new[] { "Loading", target }, seen);
        HUD hud = HUD.Instance;
        // Each target then sets up its own part: Home hides the HUD and board, TutorialWindow and
        // Gallery register their managers in CasualDataEntity, and a level sets its index,
        // progress entry and counter and shows the HUD.
        switch (target)
        {
            case "Home":
                Assert.False(hud.hud.gameObject.activeSelf);
                Assert.False(hud.levelBoardInterface.activeSelf);
                break;
            case "TutorialWindow":
                Assert.Same(GameObject.Find("HelpManager").GetComponent<HelpManager>(), CasualDataEntity.hm);
                Assert.Equal(LanguageManager.GetText("Tutorial1"), Text("Texto"));
                break;
            case "Gallery":
                Assert.Same(GameObject.Find("Gallery").GetComponent<GalleryManager>(), CasualDataEntity.gallery);
                break;
            case "Level1_2":
                Assert.Equal(1, gm.level.levelIndex);
                Assert.Same(gm.logros[1], gm.level.currentLevel);
                Assert.True(CasualDataEntity.activateCounter);
                Assert.True(hud.hud.gameObject.activeSelf);
                break;
        }
        NoErrors();
    }

    [Theory]
    [InlineData(null, "Level1_1", "Versicle1", "Cinematica1.mp4", "Level1_1")]
    [InlineData("spanish", "Level1_1", "Versicle1", "Cinematica1.mp4", "Level1_1")]
    [InlineData("korean", "Level2_4", "Versicle3", "Cinematica3.mp4", "Home")]
    [InlineData("french", "Level5_4", "Versicle6", "Cinematica6.mp4", "Home")]
    public void VideoShowsTheVerseOfTheLevelThenSkipPlaysTheMovieAndGoesOn(string lang, string level, string verse, string movie, string after)
    {
        // A null language leaves "lang" unset, so the English system language set by GameTest's
        // constructor applies.
        if (lang != null)
        {
            PlayerPrefs.SetString("lang", lang);
        }
        GameManager gm = Menu();
        // Each level maps to the verse and movie one past its world: Level1_1 to Versicle1, and
        // the boss of world 2 to Versicle3 and Cinematica3.mp4.
        if (level == "Level1_1")
        {
            // From the map's Play: the first level goes through its video.
            gm.ChangeLevel(level);
        }
        else
        {
            // The board's Home button of a boss level.
            Scenes.EnterLevel(level);
            gm.ToHomeFromBoss();
        }
        Host.Frame();
        Assert.Equal("Video", Application.loadedLevelName);
        Assert.Equal(LanguageManager.GetText(verse), Text("Verse"));
        Assert.Equal(LanguageManager.GetText(verse + "Ref"), Text("VerseRef"));
        // The verse must be translated text, not its key.
        Assert.NotEqual(verse, Text("Verse"));
        Assert.Equal(LanguageManager.GetText("Skip"), Text("SkipText"));
        Assert.Empty(Host.MoviesPlayed);
        // No movie plays until Skip. After Skip exactly that one movie is recorded, and the game
        // moves on to the level for Level1_1 and to Home for a boss.
        Press("Skip");
        Host.Step(2f);
        Assert.Equal(new[] { movie }, Host.MoviesPlayed);
        Assert.Equal(after, Application.loadedLevelName);
        Assert.False(gm.loadingScreen.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void MapShowsUnlockedAndLockedLevelsCoinTotalAndMarker()
    {
        // Three levels are unlocked with 1, 2 and 2 coins, 5 in all, in world 1. That is enough to
        // open the boss Level1_4 even though its own entry is untouched.
        GameManager gm = Map(1, 2, 2);
        Host.Step(1.5f);
        Assert.True(Enabled("Level1_1"));
        Assert.True(Enabled("Level1_3"));
        Assert.True(Enabled("Level1_4"));
        Assert.False(Enabled("Level2_1"));
        // A locked common level shows the lock sprite, while the locked boss keeps its boss
        // sprite. Sprite ids are looked up by name through IdOf.
        Assert.Equal(IdOf("lock"), Sprite("Level2_1"));
        Assert.False(Enabled("Level2_4"));
        Assert.Equal(IdOf("butt_boss"), Sprite("Level2_4"));
        Assert.Equal(IdOf("butt_1"), Sprite("Level1_3"));
        Assert.Equal("5", Text("CoinsCounterText"));
        Assert.Equal("5", Text("CoinsWorld1"));
        Assert.Equal("0", Text("CoinsWorld2"));

        // The marker bobs above the last reached level and opens it.
        Transform marker = GameObject.Find("DavidTag").transform, last = GameObject.Find("Level1_3").transform;
        Assert.Equal(last.position.x, marker.position.x, 2);
        // The y offset is checked as a range because the marker is moving. The marker's button
        // parameter names the level it opens.
        Assert.InRange(marker.position.y - last.position.y, 5.9f, 7.3f);
        Assert.Equal("Level1_3", marker.GetComponent<tk2dButton>().messageParameter);
        NoErrors();
    }

    [Theory]
    [InlineData(1, 5, true)]
    [InlineData(1, 4, false)]
    [InlineData(2, 14, true)]
    [InlineData(2, 13, false)]
    [InlineData(3, 22, true)]
    [InlineData(4, 29, false)]
    [InlineData(5, 40, true)]
    [InlineData(5, 39, false)]
    public void BossLevelOpensWithTheCoinsOfTheLevelsBefore(int world, int coins, bool open)
    {
        // Every level before the boss reached, the coins spread over them three at most.
        int[] progress = new int[world * 4 - 1];
        // Worked example: world 2 with 14 coins gives 7 entries of 3, 3, 3, 3, 2, 0, 0, and the
        // check below makes sure all coins fit at three per level. The row pairs give the
        // threshold per world: 5 and 4 for world 1, 14 and 13 for world 2, 40 and 39 for world 5.
        for (int i = 0; i < progress.Length; i++)
        {
            progress[i] = Mathf.Min(3, coins);
            coins -= progress[i];
        }
        Assert.Equal(0, coins);
        // Every count is 0 or more, so Map unlocks every level before the boss.
        Map(progress);
        Host.Step(1.5f);
        Assert.Equal(open, Enabled("Level" + world + "_4"));
        NoErrors();
    }

    [Fact]
    public void MapPansWithOneFingerAndPinchZoomsWithinBoundsTitlingIslandOrWorld()
    {
        // 1280x640: MaxZoom 40, the size at which the map counts as the whole world.
        Host.SetScreen(1280, 640);
        // The screen is set before Map so the camera sizes itself for 1280x640, starting at a
        // third of 40.
        Map(0);
        ZoomPanCamera zoom = GameObject.Find("Background").GetComponent<ZoomPanCamera>();
        Camera cam = zoom.selectedCamera;
        Assert.Equal(40f / 3, cam.orthographicSize, 3);
        Assert.Equal(LanguageManager.GetText("Island1"), Text("LevelTitle"));

        // Each drag moves 80 px for 40 frames, 3200 px in all, so the root must stop on the
        // fUPLEFT or fDOWNRIGHT bound. The title follows the island in view.
        Drag(new Vector2(1270, 320), new Vector2(-80, 0), 40);
        Assert.Equal(zoom.fUPLEFT.x, MapRoot().position.x, 3);
        Assert.Equal(LanguageManager.GetText("Island5"), Text("LevelTitle"));
        Drag(new Vector2(10, 320), new Vector2(80, 0), 40);
        Assert.Equal(zoom.fDOWNRIGHT.x, MapRoot().position.x, 3);
        Assert.Equal(LanguageManager.GetText("Island1"), Text("LevelTitle"));

        // Closing the fingers for six frames takes them from 160 px apart to 40 px, which zooms
        // out to the full 40, centres the root at zero and titles the world. Spreading for eight
        // frames (160 to 320 px) zooms back to 40/3 with Island3's title.
        Pinch(-10, 6);
        Assert.Equal(40f, cam.orthographicSize);
        Assert.Equal(Vector3.zero, MapRoot().position);
        Assert.Equal(LanguageManager.GetText("World"), Text("LevelTitle"));
        Pinch(10, 8);
        Assert.Equal(40f / 3, cam.orthographicSize, 3);
        Assert.Equal(LanguageManager.GetText("Island3"), Text("LevelTitle"));
        NoErrors();
    }

    [Theory]
    [InlineData("Level1_1", 0f, "00:00:00", 1)]
    [InlineData("Level1_2", 90f, "01:30:00", 2)]
    [InlineData("Level1_3", 83.4f, "01:23:04", 3)]
    [InlineData("Level1_4", 59.99f, "00:59:09", 0)]
    public void LevelButtonOpensInfoBoxWithNameBestTimeAndCoins(string level, float best, string shown, int coinsShown)
    {
        // Spanish is set so the box title must be a translation that differs from the scene name.
        PlayerPrefs.SetString("lang", "spanish");
        GameManager gm = Map(1, 2, 3, 4);
        // The best time goes into the level's progress entry, found as its scene index minus 5,
        // the same lookup used for the coin count below.
        gm.logros[ReadSceneNames.Instance.findScene(level) - 5].tiempo = best;
        Press(level);
        Host.Step(1f);
        Home home = GameObject.Find("Home2").GetComponent<Home>();
        Assert.True(home.levelSelectorBox.activeSelf);
        Assert.Equal(Vector3.one, home.levelSelectorBox.transform.localScale);
        Assert.Equal(LanguageManager.GetText(level), home.levelTittleBox.text);
        Assert.NotEqual(level, home.levelTittleBox.text);
        // Worked example: 83.4 s shows "01:23:04" and 59.99 s shows "00:59:09". The last field is
        // the tenth digit, cut rather than rounded.
        Assert.Equal(shown, home.timmerBox.text);
        int lit = 0;
        // Counts coin sprites whose renderer is on. Level1_4 is expected to light none, although
        // four coins are stored for it.
        foreach (tk2dSprite coin in home.coins)
        {
            lit += coin.renderer.enabled ? 1 : 0;
        }
        Assert.Equal(coinsShown, lit);
        Assert.Equal(gm.logros[ReadSceneNames.Instance.findScene(level) - 5].coinsObtain.Count, gm.GetCoinsInLevel(level));
        // Opening the box zooms the camera to 80*640/960/3, about 17.78, and HomeBack stays
        // disabled while the box is open.
        Assert.Equal(80f * 640 / 960 / 3, GameObject.Find("Background").GetComponent<ZoomPanCamera>().selectedCamera.orthographicSize, 3);
        Assert.False(Enabled("HomeBack"));
        NoErrors();
    }

    [Theory]
    [InlineData(10f, 10f, true)]
    [InlineData(800f, 320f, true)]
    [InlineData(480f, 320f, false)]
    [InlineData(560f, 450f, false)]
    public void TapOutsideTheInfoBoxClosesItAndInsideKeepsIt(float x, float y, bool closes)
    {
        Map(1, 2);
        Press("Level1_2");
        Host.Step(1f);
        Home home = GameObject.Find("Home2").GetComponent<Home>();
        // One Began touch at screen coordinates: the first two cases are expected to fall outside
        // the box and the last two inside.
        Host.Touch(new Touch(0, new Vector2(x, y), TouchPhase.Began));
        Host.Step(1f);
        // Closing scales the box to zero and re-enables HomeBack and the marker button. A touch
        // inside leaves all three as they were.
        Assert.Equal(closes, Enabled("HomeBack"));
        Assert.Equal(closes ? Vector3.zero : Vector3.one, home.levelSelectorBox.transform.localScale);
        Assert.Equal(closes, GameObject.Find("DavidTag").GetComponent<tk2dButton>().enabled);
        NoErrors();
    }

    [Theory]
    [InlineData("PlayLevel", "Level1_2")]
    [InlineData("LevelImageButton", "Level1_2")]
    [InlineData("HomeBack", "PreHome")]
    public void MapButtonsLoadTheChosenLevelOrGoBackToTheMenu(string button, string scene)
    {
        GameManager gm = Map(1, 2);
        // HomeBack is pressed straight from the map; the other two buttons are in the info box, so
        // Level1_2 is opened first.
        if (button != "HomeBack")
        {
            Press("Level1_2");
            Host.Step(1f);
        }
        Press(button);
        Host.Step(2f);
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.False(gm.loadingScreen.gameObject.activeSelf);
        if (scene == "Level1_2")
        {
            Assert.Equal(1, gm.level.levelIndex);
            // Map(1, 2) gave Level1_2 two stored coins, which the level counts at start.
            Assert.Equal(2, gm.level.coins);
        }
        NoErrors();
    }

    [Theory]
    [InlineData(Language.English)]
    [InlineData(Language.Spanish)]
    [InlineData(Language.Korean)]
    [InlineData(Language.French)]
    public void EveryKeyTheCodeAsksForHasATextInEachLanguage(Language language)
    {
        // These are the keys the game looks up by name. Island stops at 5, so the sixth pass adds
        // Island5 again, while the verse keys run to 6.
        List<string> keys = new List<string> { "Loading", "Home", "Continue", "Restart", "RestartCheckpoint", "Time", "BestTime", "Newscore", "Back", "World",
            "Play", "Options", "Credits", "Gallery", "Music", "SFX", "Language", "Skip" };
        for (int i = 1; i <= 6; i++)
        {
            keys.Add("Island" + Mathf.Min(i, 5));
            keys.Add("Versicle" + i);
            keys.Add("Versicle" + i + "Ref");
        }
        for (int i = 0; i <= 11; i++)
        {
            keys.Add("Tutorial" + i);
        }
        for (int i = 0; i < Scenes.LevelCount; i++)
        {
            keys.Add(Scenes.LevelName(i));
        }
        // English texts are read first so every other language can be compared against them.
        LanguageManager.LoadLanguageFile(Language.English);
        Dictionary<string, string> english = new Dictionary<string, string>();
        foreach (string key in keys)
        {
            english[key] = LanguageManager.GetText(key);
        }
        LanguageManager.LoadLanguageFile(language);
        Assert.Equal(language, LanguageManager.CurrentLanguage);
        // GetText shows a missing key as itself: a text equal to its key must be in the file.
        string file = "\n" + ((TextAsset)Resources.Load(language.ToString())).text.Replace("\r", "");
        int translated = 0;
        foreach (string key in keys)
        {
            string text = LanguageManager.GetText(key);
            Assert.False(string.IsNullOrWhiteSpace(text) || (text == key && !file.Contains("\n" + key + "=")), language + " has no text for " + key);
            translated += text != english[key] ? 1 : 0;
        }
        // Not a copy of the English file (a few words such as a verse reference may match).
        Assert.True(language == Language.English || translated > keys.Count / 2, language + " repeats English");
        Assert.Empty(Host.Errors);
    }

    // ---- helpers ----

    static void Press(string name)
    {
        // Asserts with the name so a missing object fails with a message, then presses it and runs
        // one frame so the press is handled.
        GameObject button = GameObject.Find(name);
        Assert.True(button != null, name + " not found");
        Host.Press(button);
        Host.Frame();
    }

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
    }

    static GameManager Menu()
    {
        // Boot runs 2 s; Menu then requires PreHome with the loading screen hidden.
        GameManager gm = Boot();
        Assert.Equal("PreHome", Application.loadedLevelName);
        Assert.False(gm.loadingScreen.gameObject.activeSelf);
        return gm;
    }

    // From the main menu with this progress (coins per level, unlocked while the count is not
    // negative), Play goes to the map; the map's camera move is let end.
    static GameManager Map(params int[] coins)
    {
        GameManager gm = Menu();
        for (int i = 0; i < coins.Length; i++)
        {
            gm.logros[i].isActiveLevel = coins[i] >= 0;
            for (int c = 0; c < coins[i]; c++)
            {
                // Positions i*100+c are distinct across entries; for example, the second coin of
                // entry 1 is (101, 10, 0).
                gm.logros[i].coinsObtain.Add(new Vector3(i * 100 + c, 10, 0));
            }
        }
        Press("Play");
        // Play is followed by 5 s so the scene change to Home can finish.
        Host.Step(5f);
        Assert.Equal("Home", Application.loadedLevelName);
        // The first touch ends the map's own move to the marker.
        Host.Touch(new Touch(0, new Vector2(1, 1), TouchPhase.Ended));
        Host.Frame();
        return gm;
    }

    static bool Enabled(string button)
    {
        return GameObject.Find(button).GetComponent<tk2dButton>().enabled;
    }

    static int Sprite(string name)
    {
        return GameObject.Find(name).GetComponent<tk2dSprite>().spriteId;
    }

    static int IdOf(string sprite)
    {
        // Creates a new probe object on each call, only to look up a sprite id by name.
        return new GameObject("probe").AddComponent<tk2dSprite>().GetSpriteIdByName(sprite);
    }

    static Transform MapRoot()
    {
        return GameObject.Find("Map").transform;
    }

    static void Drag(Vector2 from, Vector2 step, int frames)
    {
        // Sends one Began touch, then, one per frame, Moved touches at from + step*i with
        // deltaPosition step. No Ended touch is sent.
        Host.Touch(new Touch(0, from, TouchPhase.Began));
        Host.Frame();
        for (int i = 1; i <= frames; i++)
        {
            Touch t = new Touch(0, from + step * i, TouchPhase.Moved);
            t.deltaPosition = step;
            Host.Touch(t);
            Host.Frame();
        }
    }

    // Two fingers on a horizontal line, each moving by spread per frame (negative: closing).
    static void Pinch(float spread, int frames)
    {
        // Both fingers start again at 400 and 560, 160 px apart, on each call and move before
        // their first touch, so one frame with spread 10 already has them 180 px apart. No Began
        // touch is sent.
        Vector2 a = new Vector2(400, 320), b = new Vector2(560, 320);
        for (int i = 0; i < frames; i++)
        {
            a -= new Vector2(spread, 0);
            b += new Vector2(spread, 0);
            Touch ta = new Touch(0, a, TouchPhase.Moved), tb = new Touch(1, b, TouchPhase.Moved);
            ta.deltaPosition = new Vector2(-spread, 0);
            tb.deltaPosition = new Vector2(spread, 0);
            Host.Touch(ta, tb);
            Host.Frame();
        }
    }
}
