/*
 * Checks the lessons that pause a level until their gesture, then the help pages and gallery
 * reached from the boot menu. Level tests place a HintTrigger built by Hint at the level start,
 * fire it or let it fire, and read Time.timeScale, HintsManager's text and sprite, the HUD and the
 * controller's direction. A paused game shows as timeScale 0 and resumed play as 1. Menu tests
 * press named buttons through Host and record sprite ids after each press to check wrap-around,
 * then check the scene the exit button loads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 6: the in-level lessons (HintTrigger, HintsManager, PlayerController's tutorial filter),
/// the help window (TutorialWindow, HelpManager) and the gallery (GalleryManager).
/// </summary>
public class TutorialTests : GameTest
{
    [Fact]
    public void HintTriggerPausesOnItsLessonUntilItsGestureThenResumes()
    {
        GameObject player = Level("Level1_2");
        PlayerController pc = player.GetComponent<PlayerController>();
        HintsManager hints = HintsManager.Instance;
        GameObject hint = Hint(3).gameObject;

        Host.Trigger(player, hint);
        // One step of 1 after the trigger: the game must be paused, the HUD hidden, lesson 3's
        // text and sprite shown, the help panel at y 1050 and the trigger object deactivated.
        Host.Step(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(HUD.instance.hud.gameObject.activeSelf);
        Assert.Equal(LanguageManager.GetText("Tutorial3"), hints.text.text);
        Assert.Equal(hints.sprite.GetSpriteIdByName("Tutorial3"), hints.sprite.spriteId);
        Assert.Equal(1050f, hints.HelpHint.position.y, 1);
        Assert.False(hint.activeSelf);

        // A right swipe is not lesson 3's gesture and must change nothing: still paused and
        // pc.direction still None, even after 0.5.
        Swipe("right");
        Host.Step(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(SwipeDirection.None, pc.direction);

        float x = player.transform.position.x;
        // Lesson 3's left swipe resumes at once and becomes the player's direction. After 1 the
        // panel is back at y -1000 with the HUD on, and the player has run more than 100 left.
        Swipe("left");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(SwipeDirection.Left, pc.direction);
        Host.Step(1f);
        Assert.True(HUD.instance.hud.gameObject.activeSelf);
        Assert.Equal(-1000f, hints.HelpHint.position.y, 1);
        Assert.True(pc.canMove);
        Assert.True(pc.controller.enabled);
        Assert.True(player.transform.position.x < x - 100);
        NoErrors();
    }

    // Each lesson lets only its own gesture on (10 any, 11 a side swipe that attacks); the others
    // leave it waiting with the game paused.
    [Theory]
    [InlineData(1, "right", "left,up,down,tap", SwipeDirection.Right, null)]
    [InlineData(2, "tap", "right,left,up,down", SwipeDirection.None, "idle")]
    [InlineData(3, "left", "right,up,down,tap", SwipeDirection.Left, null)]
    [InlineData(4, "up", "right,left,down,tap", SwipeDirection.Up, "initialJump")]
    [InlineData(5, "down", "right,left,up,tap", SwipeDirection.Right, "initialSlide")]
    [InlineData(6, "up", "right,left,down,tap", SwipeDirection.Up, "initialJump")]
    [InlineData(7, "up", "right,left,down,tap", SwipeDirection.Up, "initialJump")]
    [InlineData(9, "up", "right,left,down,tap", SwipeDirection.Up, "initialJump")]
    [InlineData(10, "down", "", SwipeDirection.None, "idle")]
    [InlineData(11, "left", "up,down,tap", SwipeDirection.Left, "attack")]
    [InlineData(11, "right", "up,down,tap", SwipeDirection.Right, "attack")]
    public void OnlyTheLessonsGestureEndsIt(int lesson, string taught, string wrong, SwipeDirection direction, string clip)
    {
        GameObject player = Level("Level1_2");
        PlayerController pc = player.GetComponent<PlayerController>();
        Host.Trigger(player, Hint(lesson).gameObject);
        Host.Frame();
        Assert.Equal(LanguageManager.GetText("Tutorial" + lesson), HintsManager.Instance.text.text);

        // RemoveEmptyEntries turns lesson 10's empty list into no gestures at all, so the loop is
        // skipped and only the taught down swipe is tried.
        foreach (string gesture in wrong.Split(',', System.StringSplitOptions.RemoveEmptyEntries))
        {
            Swipe(gesture);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(SwipeDirection.None, pc.direction);
        }

        // The resulting direction need not match the swipe: lesson 5's down swipe leaves Right
        // with initialSlide, and lesson 2's tap leaves None with idle.
        Swipe(taught);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(direction, pc.direction);
        // A null clip, as for lessons 1 and 3, skips the animation check.
        if (clip != null)
        {
            Assert.Equal(clip, pc.davidAnimation.CurrentClip.name);
        }
        NoErrors();
    }

    [Fact]
    public void TiltLessonWaitsForTheDeviceToTilt()
    {
        GameObject player = Level("Level1_2");
        PlayerController pc = player.GetComponent<PlayerController>();
        Host.Tilt(new Vector3(0, 0, -1));
        Host.Trigger(player, Hint(8).gameObject);
        Host.Frame();

        // Swipes, a tap and a small (0.1, -0.1) tilt must all leave lesson 8 paused; only the tilt
        // to 0.5 in y below resumes it.
        Swipe("up");
        Swipe("tap");
        Host.Tilt(new Vector3(0.1f, -0.1f, -1));
        Host.Step(0.5f);
        Assert.Equal(0f, Time.timeScale);

        Host.Tilt(new Vector3(0, 0.5f, -1));
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        // Ending the lesson turns the accelerometer off and hands input back to the swipe
        // controller, and the HUD returns after 1.
        Assert.False(pc.accelerometer.enabled);
        Assert.IsType<SwipeController>(pc.controller);
        Host.Step(1f);
        Assert.True(HUD.instance.hud.gameObject.activeSelf);
        NoErrors();
    }

    // A hint shows on the player's entry only when armed (entrando) and not self-starting; lesson 0
    // waits its timeshow; a self-starting hint shows timeshow after its Start, entered or not.
    [Theory]
    [InlineData(4, true, false, "Player", 0f)]
    [InlineData(4, false, false, "Player", -1f)]
    [InlineData(4, true, false, "Untagged", -1f)]
    [InlineData(0, true, false, "Player", 1.5f)]
    [InlineData(4, true, true, "Untagged", 1.5f)]
    public void HintShowsWhenEnteredArmedOrAfterItsDelay(int lesson, bool armed, bool autoStart, string enteredBy, float shownAfter)
    {
        GameObject player = Level("Level1_2");
        HintTrigger hint = Hint(lesson);
        // The flags are set before Host.Frame, the first frame in which Unity can call the hint's
        // Start, so Start sees them.
        hint.entrando = armed;
        hint.autoStart = autoStart;
        // The other marker is on layer 29, carries the tag under test and stands at the level
        // start; when enteredBy is Player, the player enters instead of it.
        GameObject other = Scenes.Marker("Other", 29, enteredBy, Scenes.LevelStart);
        Host.Frame();

        Host.Trigger(enteredBy == "Player" ? player : other, hint.gameObject);
        // With shownAfter 1.5, play must still run after 1.4 and be paused after 1.6 in all. With
        // 0 or -1 there is a single 2 step, after which 0 means shown and -1 means never shown.
        if (shownAfter > 0)
        {
            Host.Step(shownAfter - 0.1f);
            Assert.Equal(1f, Time.timeScale);
            Host.Step(0.2f);
        }
        else
        {
            Host.Step(2f);
        }
        Assert.Equal(shownAfter >= 0 ? 0f : 1f, Time.timeScale);
        // A hint that was never shown leaves HintsManager's text empty.
        Assert.Equal(shownAfter >= 0 ? LanguageManager.GetText("Tutorial" + lesson) : "", HintsManager.Instance.text.text);
        NoErrors();
    }

    // Lesson 0 has no gesture: its panel's close button ends it.
    [Fact]
    public void ALessonInALevelWithoutItsPanelLeavesThePlayGoing()
    {
        GameObject player = Level("Level1_2");
        // Object.Destroy only takes effect at the end of the frame, so the Frame is needed before
        // the trigger meets a level without its TutorialHint panel; lesson 3 then must neither
        // pause the game nor hide the HUD.
        Object.Destroy(GameObject.Find("TutorialHint"));
        Host.Frame();
        Host.Trigger(player, Hint(3).gameObject);
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(HUD.instance.hud.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void LessonZeroEndsByItsCloseButton()
    {
        GameObject player = Level("Level1_2");
        Host.Trigger(player, Hint(0).gameObject);
        // Lesson 0 shows after its 1.5 delay, so the 2 step finds the game paused; after the close
        // button, a right swipe is taken as a direction again.
        Host.Step(2f);
        Assert.Equal(0f, Time.timeScale);

        Host.Press(GameObject.Find("HintClose"));
        Assert.Equal(1f, Time.timeScale);
        Swipe("right");
        Assert.Equal(SwipeDirection.Right, player.GetComponent<PlayerController>().direction);
        NoErrors();
    }

    [Fact]
    public void HelpButtonOpensFirstPagePagesWrappingAndSkipsToItsScene()
    {
        Boot();
        // Help opens the TutorialWindow scene at page 1. Five Nexts give 2, 3, 4, 5 and wrap to 1,
        // then the Backs wrap from 1 to 5 and go on to 4, whose Tutorial4 text is shown; Skip from
        // this help loads Home.
        Host.Press(GameObject.Find("Help"));
        Host.Step(1f);
        Assert.Equal("TutorialWindow", Application.loadedLevelName);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 1, 5, 4 }, Pages("Next", "Next", "Next", "Next", "Next", "Back", "Back"));
        Assert.Equal(LanguageManager.GetText("Tutorial4"), GameObject.Find("Texto").GetComponent<tk2dTextMesh>().text);

        Host.Press(GameObject.Find("Skip"));
        Host.Step(1f);
        Assert.Equal("Home", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void SecondHelpOpensAtItsOwnFirstPageAndSkipsToTheMenu()
    {
        Boot();
        Host.Press(GameObject.Find("Help1"));
        Host.Step(1f);
        Assert.Equal(LanguageManager.GetText("Tutorial6"), GameObject.Find("Texto").GetComponent<tk2dTextMesh>().text);
        // This help starts on 6, Back goes to 11 and Next from 11 returns to 6; its Skip loads
        // PreHome, not Home.
        Assert.Equal(new[] { 6, 11, 6 }, Pages("Back", "Next"));
        Assert.Equal(LanguageManager.GetText("Tutorial6"), GameObject.Find("Texto").GetComponent<tk2dTextMesh>().text);

        Host.Press(GameObject.Find("Skip"));
        Host.Step(1f);
        Assert.Equal("PreHome", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void GalleryPagesWrappingAndQuitsToTheMenu()
    {
        Boot();
        Host.Press(GameObject.Find("GalleryButton"));
        Host.Step(1f);
        Assert.Equal("Gallery", Application.loadedLevelName);
        GalleryManager gallery = GameObject.Find("Gallery").GetComponent<GalleryManager>();
        tk2dSprite picture = gallery.sprite;
        // The picture's sprite id is recorded first and after each press: Back from 21 wraps to
        // 26, then Next gives 21 and then 22.
        List<int> shown = new List<int> { picture.spriteId };
        foreach (string button in new[] { "Back", "Next", "Next" })
        {
            Host.Press(GameObject.Find(button));
            shown.Add(picture.spriteId);
        }
        Assert.Equal(new[] { 21, 26, 21, 22 }, shown);

        Host.Press(GameObject.Find("Quit"));
        Host.Step(1f);
        Assert.Equal("PreHome", Application.loadedLevelName);
        NoErrors();
    }

    // The help image after each button press, starting with the page shown.
    static int[] Pages(params string[] buttons)
    {
        // HelpImage is looked up once and read after every press, so the result holds one more id
        // than there are buttons, the first being the page shown on entry.
        tk2dSprite image = GameObject.Find("HelpImage").GetComponent<tk2dSprite>();
        List<int> shown = new List<int> { image.spriteId };
        foreach (string button in buttons)
        {
            Host.Press(GameObject.Find(button));
            shown.Add(image.spriteId);
        }
        return shown.ToArray();
    }

    // An armed hint trigger for that lesson where the player stands.
    static HintTrigger Hint(int lesson)
    {
        // The marker is on layer 0 and untagged. entrando is set true here, so tests that want the
        // hint unarmed overwrite it after the call.
        GameObject go = Scenes.Marker("Hint" + lesson, 0, "Untagged", Scenes.LevelStart);
        HintTrigger hint = go.AddComponent<HintTrigger>();
        hint.entrando = true;
        hint.helpNumber = lesson;
        return hint;
    }
}
