/*
 * Starts levels through GameTest's Level and Boot, then drives them with Host triggers, presses,
 * swipes and timed steps. The tests check GameManager's current level, timer and progress together
 * with the HUD's hearts, coins, panels and level board. Progress lives in Gm.logros, where
 * Level1_2 is entry 1. The finish writes progress to the "Save" pref only some seconds after the
 * board appears, and Saved decodes it from there. Several tests enter a second level or restart
 * within one test to show what carries over between runs and what is reset.
 */
using System.Collections.Generic;
using Serialization;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level: start, timer, coins, damage and game over, pause, checkpoint and restarts,
/// finish, progress and what follows the level board.
/// </summary>
public class LevelTests : GameTest
{
    static GameManager Gm { get { return GameManager.Instance; } }

    static HUD Hud { get { return HUD.instance; } }

    static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    static void Press(GameObject button)
    {
        Host.Press(button);
        Host.Frame();
    }

    // The player reaches the level's end: the finish plays and the board shows 5.3 s later.
    static void FinishRun(GameObject player)
    {
        Host.Trigger(player, Find("Finish"));
        // 5.5 s leaves a small margin beyond the 5.3 s before the board.
        Host.Step(5.5f);
    }

    static void Hits(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerManager.Instance.DamageRecive();
            // Each hit is followed by 3 s, the same wait the single-hit test uses before further
            // hits.
            Host.Step(3f);
        }
    }

    static List<LogrosEntity> Saved()
    {
        // Reverses the Base64 and UnitySerializer encoding that the boot test in FlowTests writes,
        // so both sides use one format.
        return UnitySerializer.Deserialize<List<LogrosEntity>>(System.Convert.FromBase64String(PlayerPrefs.GetString("Save")));
    }

    [Fact]
    public void LevelStartSetsUpHudProgressAndPlayer()
    {
        GameObject player = Level("Level1_2");

        // "Old Bridge" is Level1_2's English name; English comes from the system language GameTest
        // sets.
        Assert.Equal("Old Bridge", Hud.levelName.text);
        Assert.Equal(1, Gm.level.levelIndex);
        Assert.Same(Gm.logros[1], Gm.level.currentLevel);
        Assert.Equal(3, Gm.level.health);
        Assert.All(Hud.heart, h => Assert.True(h.renderer.enabled));
        Assert.True(Find("CamaraJuego").GetComponent<AudioSource>().isPlaying);
        Assert.True(Hud.coinContainer.activeSelf);
        Assert.Equal("ToHome", Hud.buttonHomeBoss.messageName);
        // The pause button is hidden at start and appears within 3 s.
        Assert.False(Hud.pauseButton.activeSelf);
        Host.Step(3f);
        Assert.True(Hud.pauseButton.activeSelf);

        float x = player.transform.position.x;
        Swipe("right");
        Host.Step(1f);
        // A right swipe must carry the player more than 300 units within a second.
        Assert.True(player.transform.position.x > x + 300);
        NoErrors();
    }

    [Fact]
    public void CameraZoomsBackAtStartAndStopsOnTheZoomTarget()
    {
        Level("Level1_2");
        Camera cam = Find("CamaraJuego").GetComponent<Camera>();
        Host.Step(3f);
        // After 3 s the start zoom has settled near 380.
        Assert.InRange(cam.orthographicSize, 379f, 381f);

        // Steps of 8 that pass the target end on it.
        Hud.setZoomCamera(8, 1, 1.5f, 600);
        Host.Step(3f);
        // With 600 as the last argument, the size is expected to end at exactly 570.
        Assert.Equal(570f, cam.orthographicSize);
        NoErrors();
    }

    [Fact]
    public void CoinsCollectedInEarlierRunsAreRemovedAndCounted()
    {
        Boot();
        // A stored coin at (800, 100, 0) in entry 1 matches Coin2's holder, which is removed at
        // load and counted, so the count starts at 1.
        Gm.logros[1].coinsObtain.Add(new Vector3(800, 100, 0));
        Scenes.EnterLevel("Level1_2");

        Assert.Null(Find("Coin2Holder"));
        Assert.NotNull(Find("Coin1Holder"));
        Assert.Equal(1, Gm.level.coins);
        Assert.Equal("1", Hud.coinText.text);
        NoErrors();
    }

    [Theory]
    [InlineData("Level1_3", false)]
    [InlineData("Level1_4", true)]
    [InlineData("Level2_4", true)]
    [InlineData("Level5_4", true)]
    public void BossLevelsHideCoinsAndSendHomeFromBoss(string level, bool boss)
    {
        Level(level);
        Assert.Equal(!boss, Hud.coinContainer.activeSelf);
        Assert.Equal(!boss, Hud.coinsLevelBoard.activeSelf);
        Assert.Equal(boss ? "ToHomeFromBoss" : "ToHome", Hud.buttonHomeBoss.messageName);

        // The checkpoint restart keeps the same rule.
        Hud.coinContainer.SetActive(boss);
        // The container is first forced to the wrong state, so restartCoinBoard must set it from
        // the level rather than keep it.
        Hud.restartCoinBoard();
        Assert.Equal(!boss, Hud.coinContainer.activeSelf);
        Assert.Equal(!boss, Hud.coinsLevelBoard.activeSelf);
        NoErrors();
    }

    [Fact]
    public void MusicStaysOffWhenTheOptionIsOff()
    {
        // The "music" pref set to 0 before the level starts keeps the level music silent.
        PlayerPrefs.SetInt("music", 0);
        Level("Level1_2");
        Assert.False(Find("CamaraJuego").GetComponent<AudioSource>().isPlaying);
        NoErrors();
    }

    [Fact]
    public void TimerShowsTimeSinceLevelStart()
    {
        Level("Level1_2");
        float start = Gm.timer.startTime;
        Host.Step(12.34f);

        // The timer must match elapsed game time within 0.05 s. Its text is ToTimeString of that
        // value, copied into the HUD.
        Assert.InRange(Gm.timer.timer, Time.time - start - 0.05f, Time.time - start + 0.05f);
        Assert.Equal(Gm.ToTimeString(Gm.timer.timer), Gm.timer.timerText);
        Assert.Equal(Gm.timer.timerText, Hud.timerText.text);
        Assert.StartsWith("00:1", Hud.timerText.text);
        NoErrors();
    }

    [Theory]
    [InlineData(0f, "00:00:00")]
    [InlineData(12.34f, "00:12:03")]
    [InlineData(75.4f, "01:15:04")]
    [InlineData(90f, "01:30:00")]
    [InlineData(3599.95f, "59:59:09")]
    public void TimeIsShownAsMinutesSecondsTenths(float seconds, string text)
    {
        Boot();
        // Worked example: 12.34 s is 0 min, 12 s and tenth 3, giving "00:12:03"; 3599.95 s gives
        // 59 min, 59 s and tenth 9.
        Assert.Equal(text, Gm.ToTimeString(seconds));
    }

    [Fact]
    public void CoinPickupPlaysFliesAndCounts()
    {
        GameObject player = Level("Level1_2");
        GameObject coin = Find("Coin1");
        Vector3 place = coin.transform.position;
        Host.Trigger(player, coin);

        Assert.True(coin.GetComponent<PlayerTriggerCoin>().coinSound.isPlaying);
        Assert.Equal(1, Gm.level.coins);
        Assert.Equal("1", Hud.coinText.text);
        // The stored position keeps the coin's x and y, with z set to 0.
        Assert.Equal(new List<Vector3> { new Vector3(place.x, place.y, 0) }, Gm.level.coinsDonePos);

        // Flying to the HUD, it is not picked up again.
        Host.Frame();
        Host.Trigger(player, coin);
        Host.Step(1f);
        // The coin's parent has moved away towards the HUD, and the second trigger added nothing.
        Assert.NotEqual(place, coin.transform.parent.position);
        Assert.Equal(1, Gm.level.coins);
        NoErrors();
    }

    [Fact]
    public void CoinsKeptAtFinishAreGoneInTheNextRun()
    {
        GameObject player = Level("Level1_2");
        Host.Trigger(player, Find("Coin1"));
        Host.Trigger(player, Find("Coin3"));
        Host.Step(1f);
        FinishRun(player);
        // The finish copies the run's two coins into entry 1. The next run of the same level
        // removes Coin1 and Coin3 and starts its count at 2.
        Assert.Equal(2, Gm.logros[1].coinsObtain.Count);

        Scenes.EnterLevel("Level1_2");
        Assert.Null(Find("Coin1Holder"));
        Assert.NotNull(Find("Coin2Holder"));
        Assert.Null(Find("Coin3Holder"));
        Assert.Equal("2", Hud.coinText.text);
        Assert.Equal(2, Gm.GetCoinsInLevel("Level1_2"));
        NoErrors();
    }

    [Fact]
    public void EachHitTakesAHeartAndTheLastEndsTheGame()
    {
        GameObject player = Level("Level1_2");
        Vector3 overStart = Hud.gameOverInterface.transform.position;

        PlayerManager.Instance.DamageRecive();
        Assert.Equal(2, Gm.level.health);
        // Hearts go out from the last index: after one hit, heart 2 is off and heart 1 is still
        // on.
        Assert.False(Hud.heart[2].renderer.enabled);
        Assert.True(Hud.heart[1].renderer.enabled);
        Assert.True(player.GetComponent<PlayerDamage>().enabled);
        Host.Step(3f);

        Hits(2);
        Assert.Equal(0, Gm.level.health);
        Assert.All(Hud.heart, h => Assert.False(h.renderer.enabled));
        Assert.True(PlayerController.Instance.isDeath);
        Assert.False(player.GetComponent<Renderer>().enabled);
        // At zero health the player is dead and hidden, and the game-over panel has moved down
        // 880.
        Assert.Equal(overStart.y - 880, Hud.gameOverInterface.transform.position.y, 1);

        // Dead, the player takes no more hits.
        PlayerManager.Instance.DamageRecive();
        // Once the player is dead, damage() returns false and health stays at 0.
        Assert.False(Gm.damage());
        Assert.Equal(0, Gm.level.health);
        NoErrors();
    }

    [Fact]
    public void AfterGameOverAndHomeTheNextRunStartsAlive()
    {
        GameObject player = Level("Level1_2");
        // The panel's local position is taken before the hits, so the next run can show it back in
        // place.
        Vector3 overStart = Hud.gameOverInterface.transform.localPosition;
        Hits(3);
        Press(Find("GameOverHome"));
        Host.Step(2f);
        Assert.Equal("Home", Application.loadedLevelName);

        // Entering another level after game over restores health, hearts and the panel, and the
        // player can again move from the level start.
        Scenes.EnterLevel("Level1_3");
        Assert.Equal(3, Gm.level.health);
        Assert.All(Hud.heart, h => Assert.True(h.renderer.enabled));
        Assert.Equal(overStart, Hud.gameOverInterface.transform.localPosition);
        Assert.True(player.GetComponent<Renderer>().enabled);
        Swipe("right");
        Host.Step(1f);
        Assert.True(player.transform.position.x > Scenes.LevelStart.x + 300);
        NoErrors();
    }

    [Fact]
    public void PauseFreezesAndContinueResumes()
    {
        GameObject player = Level("Level1_2");
        Host.Step(3f);
        Swipe("right");
        AudioSource music = Find("CamaraJuego").GetComponent<AudioSource>();
        Vector3 panel = Hud.pauseInterface.transform.position;

        // Pausing sets timeScale to 0, mutes the music, stops movement and the timer, and drops
        // the panel 950; Continue undoes each of these.
        Press(Hud.pauseButton);
        Vector3 at = player.transform.position;
        float time = Gm.timer.timer;
        Host.Step(1f);
        Assert.Equal(time, Gm.timer.timer);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Hud.paused);
        Assert.True(music.mute);
        Assert.False(PlayerController.Instance.canMove);
        Assert.Equal(at, player.transform.position);
        Assert.Equal(panel.y - 950, Hud.pauseInterface.transform.position.y, 1);

        Press(Find("Continue"));
        Host.Step(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Hud.paused);
        Assert.False(music.mute);
        Assert.True(PlayerController.Instance.canMove);
        Assert.True(player.transform.position.x > at.x + 300);
        Assert.Equal(panel.y, Hud.pauseInterface.transform.position.y, 1);
        NoErrors();
    }

    [Fact]
    public void CheckpointRestartPutsThePlayerBackWithThreeHearts()
    {
        GameObject player = Level("Level1_2");
        GameObject check = Find("CheckPoint");
        Vector3 overStart = Hud.gameOverInterface.transform.localPosition;
        Host.Trigger(player, check);
        // The trigger stores the checkpoint's position in CasualDataEntity.
        Assert.Equal(check.transform.position, CasualDataEntity.checkpointPosition);
        Hits(3);

        // GameOverCheckpoint keeps the scene, restores three hearts and the panel, and puts the
        // player back at the checkpoint's x.
        Press(Find("GameOverCheckpoint"));
        Host.Step(1f);
        Assert.Equal("Level1_2", Application.loadedLevelName);
        Assert.Equal(3, Gm.level.health);
        Assert.All(Hud.heart, h => Assert.True(h.renderer.enabled));
        Assert.Equal(overStart, Hud.gameOverInterface.transform.localPosition);
        Assert.True(Hud.coinContainer.activeSelf);
        Assert.False(PlayerController.Instance.isDeath);
        Assert.True(player.GetComponent<Renderer>().enabled);
        Assert.Equal(check.transform.position.x, player.transform.position.x, 1);

        Scenes.Land(player);
        Swipe("right");
        Host.Step(1f);
        Assert.True(player.transform.position.x > check.transform.position.x + 300);
        NoErrors();
    }

    [Fact]
    public void RestartsReloadTheLevelFromItsStart()
    {
        GameObject player = Level("Level1_2");
        GameObject coin = Find("Coin1");
        Host.Trigger(player, coin);
        Host.Step(1f);

        // No checkpoint reached: the checkpoint restart reloads.
        Press(Find("PauseCheckpoint"));
        Host.Step(3f);
        // Unity's equality makes a destroyed object compare equal to null, so the old coin is
        // gone, a fresh Coin1 exists and the count is back to 0.
        Assert.True(coin == null);
        Assert.NotNull(Find("Coin1"));
        Assert.Equal(0, Gm.level.coins);

        // With a checkpoint, Restart still reloads and forgets it.
        Scenes.Land(player);
        Host.Trigger(player, Find("CheckPoint"));
        Press(Find("PauseRestart"));
        // Restart clears the checkpoint at once, before the reload, so the player returns at
        // LevelStart.
        Assert.Equal(Vector3.zero, CasualDataEntity.checkpointPosition);
        Host.Step(3f);
        Assert.Equal("Level1_2", Application.loadedLevelName);
        Assert.Equal(Scenes.LevelStart.x, player.transform.position.x, 1);
        NoErrors();
    }

    [Fact]
    public void FinishShowsTheBoardUnlocksAndSavesLater()
    {
        GameObject player = Level("Level1_2");
        Host.Trigger(player, Find("Coin1"));
        Host.Step(2f);
        FinishRun(player);

        Assert.True(Hud.levelBoardInterface.activeSelf);
        // At the finish the timer stops, the run's time becomes entry 1's best and entry 2
        // unlocks, but "Save" is written only after 3 more seconds.
        Assert.False(Gm.timer.timerInit);
        Assert.Equal(Gm.timer.timer, Gm.logros[1].tiempo);
        Assert.Equal("New record: " + Gm.ToTimeString(Gm.timer.timer), Hud.timerLevelBoard.text);
        Assert.True(Gm.logros[2].isActiveLevel);
        Assert.False(PlayerPrefs.HasKey("Save"));

        Host.Step(3f);
        List<LogrosEntity> saved = Saved();
        Assert.True(saved[2].isActiveLevel);
        Assert.Equal(Gm.timer.timer, saved[1].tiempo);
        Assert.Single(saved[1].coinsObtain);
        Assert.True(Hud.coinsAnimation[0].renderer.enabled);
        NoErrors();
    }

    [Theory]
    [InlineData(0f, true)]
    [InlineData(1f, false)]
    [InlineData(500f, true)]
    public void OnlyABetterTimeIsKept(float best, bool kept)
    {
        Boot();
        Gm.logros[1].tiempo = best;
        GameObject player = Scenes.EnterLevel("Level1_2");
        FinishRun(player);

        Assert.Equal(kept ? Gm.timer.timer : best, Gm.logros[1].tiempo);
        Assert.Equal(kept, Hud.timerLevelBoard.text.StartsWith("New record"));
        NoErrors();
    }

    [Fact]
    public void TheLastLevelIsSavedWithNothingToUnlock()
    {
        Level("Level5_4");
        Host.Step(1f);
        Gm.LevelFinish();
        Host.Step(3f);
        // Entry 19 belongs to Level5_4. LevelFinish is called directly, there is no next level to
        // unlock, and the save must still hold a time above 0.
        Assert.True(Saved()[19].tiempo > 0);
        NoErrors();
    }

    [Fact]
    public void BoardNextLoadsTheFollowingLevel()
    {
        GameObject player = Level("Level1_2");
        FinishRun(player);
        Press(Find("BoardNext"));
        Host.Step(3f);
        Assert.Equal("Level1_3", Application.loadedLevelName);
        // levelIndex 2 is Level1_3, the level after Level1_2.
        Assert.Equal(2, Gm.level.levelIndex);
        NoErrors();
    }

    [Fact]
    public void BoardHomeGoesBackToTheMap()
    {
        GameObject player = Level("Level1_2");
        FinishRun(player);
        Press(Find("BoardHome"));
        Host.Step(3f);
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.False(Hud.levelBoardInterface.activeSelf);
        NoErrors();
    }

    [Fact]
    public void BoardHomeAfterABossPlaysTheVideoThenTheMap()
    {
        Level("Level1_4");
        Gm.LevelFinish();
        Press(Find("BoardHome"));
        Assert.Equal("Video", Application.loadedLevelName);
        // The verse after Level1_4's board is English text, and Skip then plays Cinematica2.mp4.
        Assert.Equal("Be strong and brave, do not be afraid.", Find("Verse").GetComponent<tk2dTextMesh>().text);

        Host.Step(1f);
        Press(Find("Skip"));
        Host.Step(2f);
        Assert.Contains("Cinematica2.mp4", Host.MoviesPlayed);
        Assert.Equal("Home", Application.loadedLevelName);
        NoErrors();
    }
}
