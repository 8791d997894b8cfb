/*
 * Plays the player through scripted sessions on one level and checks clips, enabled movement
 * components, positions, velocities and layer-collision flags after each step. Each test starts
 * from Play or from a helper built on it (Jumping, OnRope, Pushing). It then feeds swipes,
 * touches, keys or simulated controller hits, advances time and asserts. Block makes the walls,
 * ledges, ropes, slopes, crates and obstacles on chosen layers and tags, and the cases show layer
 * and tag deciding how the player reacts. Most expected distances follow from a run speed of 600
 * units per second and a resting height of 60.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The player's jobs (issue 7): input, running, jumps, slides, walls, ledges, ropes, handrails,
/// pushing, attacks and hits, played on Level1_2 with the level's ground as the physics has it.
/// </summary>
public class PlayerTests : GameTest
{
    // ---- helpers ----

    static GameObject Play()
    {
        // GroundPhysics is switched on so the level's ground takes part from the start; the slope
        // and platform-fall tests switch it off again before their own ground hit.
        GameObject p = Level("Level1_2");
        p.GetComponent<GroundPhysics>().enabled = true;
        return p;
    }

    static PlayerController Pc(GameObject p)
    {
        return p.GetComponent<PlayerController>();
    }

    static string Clip(GameObject p)
    {
        // Name of the clip the player's animation is playing; most state checks in these tests
        // read it.
        return Pc(p).davidAnimation.CurrentClip.name;
    }

    static bool On<T>(GameObject p) where T : MonoBehaviour
    {
        // Reports whether the component is enabled, not merely attached, since movement states are
        // components switched on and off.
        return p.GetComponent<T>().enabled;
    }

    // A touch from the middle of the screen, 150 px at that angle (degrees, 0 right, 90 up).
    static void SwipeAt(float degrees)
    {
        Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // Unit vector scaled to 150 px: 40° gives an offset of about (114.9, 96.4), and -60° gives
        // (75, -129.9).
        Vector2 end = start + new Vector2(Mathf.Cos(degrees * Mathf.Deg2Rad), Mathf.Sin(degrees * Mathf.Deg2Rad)) * 150;
        // Began and Ended are fed on separate frames, with the whole 150 px move between them and
        // no Moved phase.
        Host.Touch(new Touch(0, start, TouchPhase.Began));
        Host.Frame();
        Host.Touch(new Touch(0, end, TouchPhase.Ended));
        Host.Frame();
    }

    static GameObject Block(int layer, Vector3 position, Vector3 size, string tag = "Untagged")
    {
        // The name "Block" plus the layer lets CirclingOnTheCrateWearsItDown find the crate again
        // as "Block18".
        GameObject go = new GameObject("Block" + layer);
        go.layer = layer;
        go.tag = tag;
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    // Runs right, then jumps; returns when he is in the air, rising.
    static GameObject Jumping()
    {
        GameObject p = Play();
        Swipe("right");
        // 0.6 s of running before the jump, then 0.1 s so he is still rising when a wall, ledge,
        // rope or handrail test makes contact.
        Host.Step(0.6f);
        Swipe("up");
        Host.Step(0.1f);
        return p;
    }

    static GameObject Bullet(GameObject p)
    {
        // Searches the whole scene and returns the first bullet still alive, or null when none is.
        foreach (Bullet b in Object.FindObjectsOfType<Bullet>())
        {
            if (b.GetBulletAlive())
            {
                return b.gameObject;
            }
        }
        return null;
    }

    // ---- 1. touch input ----

    [Fact]
    public void SwipesRunAttackJumpAirAttackSlideAndStop()
    {
        GameObject p = Play();
        Swipe("right");
        Host.Step(1f);
        Assert.Equal(SwipeDirection.Right, Pc(p).direction);
        // One second at 600 per second carries him past x = 200.
        Assert.True(p.transform.position.x > 200);

        // A second swipe the way he already runs attacks instead of running again.
        Swipe("right");
        Assert.Equal("attack", Clip(p));
        Assert.NotNull(Bullet(p));

        Host.Step(1f);
        Swipe("up");
        Assert.True(On<PlayerJumping>(p));
        Host.Step(0.1f);
        // In the air a left swipe gives the air attack; the next check shows he keeps facing
        // right.
        Swipe("left");
        Assert.Equal("airAttack", Clip(p));
        Assert.Equal(0f, p.transform.eulerAngles.y);

        Host.Step(2f);
        Assert.True(Pc(p).davidController.isGrounded);
        Swipe("down");
        Assert.True(On<PlayerSliding>(p));
        Host.Step(2f);
        // A tap stops him: direction None, idle clip, and x unchanged half a second later.
        Swipe("tap");
        Assert.Equal(SwipeDirection.None, Pc(p).direction);
        Assert.Equal("idle", Clip(p));
        float x = p.transform.position.x;
        Host.Step(0.5f);
        Assert.Equal(x, p.transform.position.x);
        NoErrors();
    }

    // Sectors of ±30° round right and left, widened to ±80° while the player slides down a wall.
    [Theory]
    [InlineData(0f, false, SwipeDirection.Right)]
    [InlineData(25f, false, SwipeDirection.Right)]
    [InlineData(-25f, false, SwipeDirection.Right)]
    [InlineData(40f, false, SwipeDirection.Up)]
    [InlineData(140f, false, SwipeDirection.Up)]
    [InlineData(160f, false, SwipeDirection.Left)]
    [InlineData(-160f, false, SwipeDirection.Left)]
    [InlineData(-60f, false, SwipeDirection.Down)]
    [InlineData(60f, true, SwipeDirection.Right)]
    [InlineData(120f, true, SwipeDirection.Left)]
    [InlineData(88f, true, SwipeDirection.Up)]
    public void SwipeSectors(float degrees, bool onWall, SwipeDirection expected)
    {
        GameObject p = onWall ? Jumping() : Play();
        if (onWall)
        {
            // The wall stands 50 units to his right and 2000 tall on layer 31, hit from its left
            // side.
            Host.ControllerHit(p, Block(31, p.transform.position + new Vector3(50, 0, 0), new Vector3(40, 2000, 100)), Vector3.left);
            Host.Frame();
            Assert.True(On<PlayerWallSlide>(p));
        }
        // At 60° the result is Right only because the wall slide widens the sector to ±80°. At 88°
        // he is outside it, so Up. At 120° he is 60° from left, so Left.
        SwipeAt(degrees);
        Assert.Equal(expected, p.GetComponent<SwipeController>().direction);
        NoErrors();
    }

    [Theory]
    [InlineData(SwipeDirection.Left, SwipeDirection.Right)]
    [InlineData(SwipeDirection.Right, SwipeDirection.Left)]
    [InlineData(SwipeDirection.Up, SwipeDirection.Down)]
    [InlineData(SwipeDirection.Down, SwipeDirection.Up)]
    [InlineData(SwipeDirection.None, SwipeDirection.None)]
    public void OpDirection(SwipeDirection direction, SwipeDirection opposite)
    {
        GameObject p = Play();
        // None maps to None; each other direction maps to its opposite.
        Assert.Equal(opposite, Pc(p).controller.opDirection(direction));
    }

    // ---- 2. keyboard ----

    [Fact]
    public void KeyboardArrowsAndSpaceMoveThePlayer()
    {
        GameObject p = Play();
        // Switching to the keyboard disables SwipeController, so the right swipe at the end leaves
        // the direction at None.
        Pc(p).changeController(inputController.Keyboard);
        Assert.False(p.GetComponent<SwipeController>().enabled);

        Host.KeyDown(KeyCode.RightArrow);
        Host.Step(1f);
        Assert.Equal(SwipeDirection.Right, Pc(p).direction);
        Assert.True(p.transform.position.x > 200);
        Host.KeyDown(KeyCode.UpArrow);
        Host.Frame();
        Assert.True(On<PlayerJumping>(p));
        Host.Step(2f);
        Host.KeyDown(KeyCode.DownArrow);
        Host.Frame();
        Assert.True(On<PlayerSliding>(p));
        Host.Step(2f);
        Host.KeyDown(KeyCode.Space);
        Host.Frame();
        Assert.Equal("idle", Clip(p));
        Swipe("right");
        Assert.Equal(SwipeDirection.None, Pc(p).direction);
        NoErrors();
    }

    // ---- 3. running, turning, stopping ----

    [Fact]
    public void RunsWithTheTurnClipThenTurnsLeft()
    {
        GameObject p = Play();
        Swipe("right");
        // The first frame after the swipe plays "stop" as the turn clip; "run" follows by 0.5 s.
        Assert.Equal("stop", Clip(p));
        Host.Step(0.5f);
        Assert.Equal("run", Clip(p));
        float x = p.transform.position.x;
        Host.Step(1f);
        // One second at 600 per second adds 600 to x while y stays at 60.
        Assert.Equal(x + 600, p.transform.position.x, 0);
        Assert.Equal(60f, p.transform.position.y, 0);

        Swipe("left");
        Assert.Equal("stop", Clip(p));
        // Turning left faces him to 180 and replays "stop"; after 0.6 s of turning, 0.5 s covers
        // 300, the same 600 per second.
        Assert.Equal(180f, p.transform.eulerAngles.y);
        Host.Step(0.6f);
        x = p.transform.position.x;
        Host.Step(0.5f);
        Assert.Equal(x - 300, p.transform.position.x, 0);
        NoErrors();
    }

    // A slope that tilts down the way he runs starts the long slide; a "Speed" slope only tilts him.
    [Theory]
    [InlineData(17, "Untagged", true)]
    [InlineData(16, "Untagged", true)]
    [InlineData(16, "Speed", false)]
    public void SlopeDownhillSlides(int layer, string tag, bool slides)
    {
        GameObject p = Play();
        Swipe("right");
        Host.Step(1f);
        // The slope is 400 wide and sits 80 below him.
        GameObject slope = Block(layer, p.transform.position + new Vector3(0, -80, 0), new Vector3(400, 40, 100), tag);
        // z = 330 tilts it 30° down toward +x, the way he runs.
        slope.transform.eulerAngles = new Vector3(0, 0, 330);
        p.GetComponent<GroundPhysics>().enabled = false;
        Host.ControllerHit(p, slope, Vector3.up);
        // The player takes the slope's tilt in all three cases; only the sliding differs.
        Assert.Equal(330f, p.transform.eulerAngles.z, 0);
        Host.Step(0.6f);
        // On layer 16 the "Speed" tag alone turns the slide into a plain run.
        Assert.Equal(slides ? "slide" : "run", Clip(p));
        NoErrors();
    }

    [Fact]
    public void PlatformCarriesThePlayerWhileHeStandsOnIt()
    {
        GameObject p = Play();
        Swipe("tap");
        // The "Plataform" tag makes the player a child of the platform on contact.
        GameObject platform = Block(0, p.transform.position + new Vector3(0, -80, 0), new Vector3(400, 40, 100), "Plataform");
        Host.ControllerHit(p, platform, Vector3.up);
        Assert.Same(platform.transform, p.transform.parent);
        float x = p.transform.position.x;
        platform.transform.position += new Vector3(100, 0, 0);
        // As a child he moves the same 100 units the platform is moved.
        Assert.Equal(x + 100, p.transform.position.x, 0);
        Host.Step(0.4f);
        // 0.4 s later he is no longer a child of it.
        Assert.Null(p.transform.parent);
        NoErrors();
    }

    // A run, a stop or a restored run (after a hit) that takes him off a platform gives him full
    // gravity back; riding it, a third.
    [Theory]
    [InlineData("left")]
    [InlineData("tap")]
    [InlineData("restore")]
    public void RunOrStopOffAPlatformFallsAtFullGravity(string swipe)
    {
        GameObject p = Play();
        Swipe("right");
        Host.Step(1f);
        p.GetComponent<GroundPhysics>().enabled = false;
        GameObject platform = Block(0, p.transform.position + new Vector3(0, -80, 0), new Vector3(400, 40, 100), "Plataform2");
        // The fall trigger points back at its own platform.
        platform.AddComponent<PlayerTriggerFallPlataform>().plataform = platform;
        Host.ControllerHit(p, platform, Vector3.up);
        Assert.Same(platform.transform, p.transform.parent);
        // The "restore" case calls restoreRun directly, the call that resumes a run after a hit.
        if (swipe == "restore") Movement.Instance.restoreRun(); else Swipe(swipe);
        Host.Step(0.6f);
        Assert.Null(p.transform.parent);
        // The ground flag is cleared so gravity acts between the two velocity readings.
        Host.Ground(p, false);
        Host.Frame();
        float vy = Pc(p).davidController.velocity.y;
        Host.Frame();
        // Full gravity takes 2200·deltaTime off velocity.y per frame, e.g. 44 at a 0.02 s frame,
        // where a third would be about 14.7.
        Assert.Equal(-2200 * Time.deltaTime, Pc(p).davidController.velocity.y - vy, 0);
        NoErrors();
    }

    // ---- 4. jump and land ----

    [Fact]
    public void JumpRisesAtJumpSpeedAndLandsBackToRunning()
    {
        GameObject p = Play();
        Swipe("right");
        Host.Step(1f);
        Swipe("up");
        Assert.Equal("initialJump", Clip(p));
        // Jumping is layered on running: both components are enabled at once.
        Assert.True(On<PlayerJumping>(p) && On<PlayerRunning>(p));
        Host.Frame();
        Vector3 v = Pc(p).davidController.velocity;
        // Horizontal speed stays at the run's 600 while v.y starts above 1000.
        Assert.Equal(600f, v.x, 0);
        Assert.True(v.y > 1000);
        Host.Step(0.2f);
        Assert.Equal("fall", Clip(p));
        Assert.True(p.transform.position.y > 120);
        Host.Step(0.5f);
        // Back at the resting height of 60 by 0.7 s, with the smoke effect and the direction still
        // Right, so he can jump again.
        Assert.Equal(60f, p.transform.position.y, 0);
        Assert.Equal("smoke", Pc(p).effectAnimation.CurrentClip.name);
        Assert.False(On<PlayerJumping>(p));
        Assert.Equal(SwipeDirection.Right, Pc(p).direction);
        Swipe("up");
        Assert.True(On<PlayerJumping>(p));
        NoErrors();
    }

    // ---- 5. slide ----

    [Fact]
    public void SlidesUnderALowObstacleThenRunsAndTheObstacleStopsARun()
    {
        GameObject p = Play();
        Swipe("right");
        Host.Step(1f);
        Swipe("down");
        Assert.Equal("initialSlide", Clip(p));
        // A low block 40 ahead and 40 up on layer 30; hitting it while sliding does not end the
        // slide.
        GameObject low = Block(30, p.transform.position + new Vector3(40, 40, 0), new Vector3(40, 40, 100));
        Host.ControllerHit(p, low, Vector3.left);
        Assert.True(On<PlayerSliding>(p));
        Host.Step(0.5f);
        Assert.Equal("finalSlide", Clip(p));
        Host.Step(0.5f);
        Assert.Equal("run", Clip(p));
        Assert.True(On<PlayerRunning>(p));
        // Once the slide is over, layers 29 and 30 collide again, which is why the same obstacle
        // then stops a run.
        Assert.False(Physics.GetIgnoreLayerCollision(29, 30));

        Host.ControllerHit(p, low, Vector3.left);
        Assert.Equal("idle", Clip(p));
        Assert.Equal(SwipeDirection.None, Pc(p).direction);
        NoErrors();
    }

    // ---- 6. wall slide and wall jump ----

    [Fact]
    public void SticksToAWallSinksAndJumpsOffAway()
    {
        GameObject p = Jumping();
        // The wall on layer 31 is hit from its left side while he rises.
        GameObject wall = Block(31, p.transform.position + new Vector3(50, 0, 0), new Vector3(40, 2000, 100));
        Host.ControllerHit(p, wall, Vector3.left);
        Assert.True(On<PlayerWallSlide>(p));
        Assert.Equal("wall", Clip(p));
        Vector3 at = p.transform.position;
        Host.Step(0.5f);
        Assert.Equal(at.x, p.transform.position.x);
        // x is held while he sinks 65 in 0.5 s, 130 per second.
        Assert.Equal(at.y - 65, p.transform.position.y, 0);

        // Swiping away from the wall gives the double jump and turns him to 180.
        Swipe("left");
        Assert.Equal("doubleJump", Clip(p));
        Assert.Equal(180f, p.transform.eulerAngles.y);
        Assert.True(On<PlayerJumping>(p));
        at = p.transform.position;
        Host.Step(0.1f);
        // Within 0.1 s he is more than 50 units left and higher than where he left the wall.
        Assert.True(p.transform.position.x < at.x - 50);
        Assert.True(p.transform.position.y > at.y);
        Host.Step(2f);
        Assert.True(On<PlayerRunning>(p));
        NoErrors();
    }

    [Fact]
    public void WallSlideSwipeUpJumpsAndTheGroundEndsIt()
    {
        GameObject p = Jumping();
        Vector3 at = p.transform.position;
        // Layer 18 also works as a wall.
        GameObject wall = Block(18, at + new Vector3(50, 0, 0), new Vector3(40, 2000, 100));
        Host.ControllerHit(p, wall, Vector3.left);
        Swipe("up");
        Assert.Equal("doubleJump", Clip(p));
        Assert.False(On<PlayerWallSlide>(p));
        Host.Step(0.1f);
        Assert.True(p.transform.position.y > at.y);

        // A second contact after the jump resumes the wall slide; 2 s later the ground ends it at
        // height 60.
        Host.ControllerHit(p, wall, Vector3.left);
        Assert.True(On<PlayerWallSlide>(p));
        Host.Step(2f);
        Assert.False(On<PlayerWallSlide>(p));
        Assert.True(On<PlayerRunning>(p));
        Assert.Equal(60f, p.transform.position.y, 0);
        NoErrors();
    }

    // ---- 7. ledge ----

    // Facing right may read a hair under 360 degrees.
    [Theory]
    [InlineData(0f)]
    [InlineData(359.99f)]
    public void ClimbsALedgeInThreeStepsAndRunsOn(float facing)
    {
        GameObject p = Jumping();
        // Facing is forced to 0 or 359.99, and both must count as facing right for a handRight
        // ledge.
        p.transform.eulerAngles = new Vector3(0, facing, 0);
        Vector3 edge = p.transform.position + new Vector3(40, 20, 0);
        // The ledge on layer 28 sits 40 ahead and 20 up.
        GameObject ledge = Block(28, edge, new Vector3(20, 20, 100), "handRight");
        Host.ControllerHit(p, ledge, Vector3.left);
        Assert.Equal("climb", Clip(p));
        Assert.False(Pc(p).canMove);
        // canMove is false during the climb and x snaps to the edge.
        Assert.Equal(edge.x, p.transform.position.x);
        Host.Step(0.3f);
        Assert.Equal("climb2", Clip(p));
        // The clips change at 0.3 s and 0.8 s; at "climb2" he is 55 above the edge.
        Assert.Equal(edge.y + 55, p.transform.position.y, 0);
        Host.Step(0.5f);
        Assert.Equal("climbFinal", Clip(p));
        // At "climbFinal" he sits exactly 100 ahead of and 110 above the edge.
        Assert.Equal(edge + new Vector3(100, 110, 0), p.transform.position);
        Host.Step(0.5f);
        Assert.True(On<PlayerRunning>(p));
        Assert.True(Pc(p).canMove);
        float x = p.transform.position.x;
        Host.Step(0.5f);
        // After 1.3 s of climbing he runs again, more than 200 in the next 0.5 s.
        Assert.True(p.transform.position.x > x + 200);
        NoErrors();
    }

    // ---- 8. rope ----

    // A rope tilted 30° down: he hangs under it and slides along it at half the jump speed.
    static GameObject OnRope()
    {
        GameObject p = Jumping();
        // The rope is 300 above him on layer 22, tilted like the slope and hit from below.
        GameObject rope = Block(22, p.transform.position + new Vector3(0, 300, 0), new Vector3(400, 10, 100));
        rope.transform.eulerAngles = new Vector3(0, 0, 330);
        Host.ControllerHit(p, rope, Vector3.down);
        return p;
    }

    [Fact]
    public void SlidesDownARopeAndLetsGoAtItsEnd()
    {
        GameObject p = OnRope();
        Assert.True(On<PlayerRope>(p));
        Assert.Equal("rope", Clip(p));
        Assert.Equal(SwipeDirection.Right, Pc(p).direction);
        Vector3 at = p.transform.position;
        Host.Step(0.5f);
        // 0.5 s at 600 moves him 300 along the rope: x gains 300·cos 30° ≈ 259.8 and y loses
        // 300·sin 30° = 150.
        Assert.Equal(at.x + 600 * 0.5f * Mathf.Cos(30 * Mathf.Deg2Rad), p.transform.position.x, 0);
        Assert.Equal(at.y - 150, p.transform.position.y, 0);

        // A block on layer 11, 40 ahead, ends the rope and starts the final fall.
        Host.ControllerHit(p, Block(11, p.transform.position + new Vector3(40, 0, 0), new Vector3(20, 20, 100)), Vector3.left);
        Assert.False(On<PlayerRope>(p));
        Assert.Equal("finalFall", Clip(p));
        // Collisions between layers 29 and 22 are back on after letting go.
        Assert.False(Physics.GetIgnoreLayerCollision(29, 22));
        Host.Step(1f);
        Assert.Equal(60f, p.transform.position.y, 0);
        Assert.True(On<PlayerRunning>(p));
        NoErrors();
    }

    [Fact]
    public void JumpLetsGoOfTheRope()
    {
        GameObject p = OnRope();
        Host.Step(0.2f);
        // An up swipe after 0.2 s on the rope jumps off it, and the player is rising 0.1 s later.
        Swipe("up");
        Assert.False(On<PlayerRope>(p));
        Assert.True(On<PlayerJumping>(p));
        float y = p.transform.position.y;
        Host.Step(0.1f);
        Assert.True(p.transform.position.y > y);
        Host.Step(0.2f);
        // By 0.3 s after the jump, layers 29 and 22 collide again.
        Assert.False(Physics.GetIgnoreLayerCollision(29, 22));
        NoErrors();
    }

    // ---- 9. handrail ----

    [Theory]
    [InlineData("handRight", 1)]
    [InlineData("handLeft", 6)]
    public void SwingsOnAHandrailWithThatHandAndFallsOn(string hand, int first)
    {
        GameObject p = Jumping();
        Vector3 rail = p.transform.position + new Vector3(40, 100, 0);
        // The rail on layer 24 sits 40 ahead and 100 up; its tag picks the hand.
        Host.ControllerHit(p, Block(24, rail, new Vector3(20, 20, 100), hand), Vector3.left);
        Assert.True(On<PlayerHandrail>(p));
        // handRight starts at swing1 and handLeft at swing6.
        Assert.Equal("swing" + first, Clip(p));
        Host.Step(0.12f);
        // After 0.12 s he hangs 60 behind and 30 below the rail, at z = 0.
        Assert.Equal(new Vector3(rail.x - 60, rail.y - 30, 0), p.transform.position);
        // The next four clips follow 0.5 s apart: swing2 to swing5, or swing7 to swing10.
        for (int i = 1; i < 5; i++)
        {
            Assert.Equal("swing" + (first + i), Clip(p));
            Host.Step(0.5f);
        }
        Assert.True(On<PlayerJumping>(p));
        // By 2.12 s he has been thrown into a jump beyond rail.x + 80, then lands and runs at
        // height 60.
        Assert.True(p.transform.position.x > rail.x + 80);
        Host.Step(2f);
        Assert.True(On<PlayerRunning>(p));
        Assert.Equal(60f, p.transform.position.y, 0);
        NoErrors();
    }

    // ---- 10. push ----

    static GameObject Crate(GameObject p)
    {
        // The crate is 80 ahead on layer 18 and 60 units square.
        GameObject crate = Block(18, p.transform.position + new Vector3(80, 0, 0), new Vector3(60, 60, 100));
        PlayerTriggerPushObjects push = crate.AddComponent<PlayerTriggerPushObjects>();
        // A child object carries the Renderer, the arrow sprite and the smoke animator the push
        // component reads; the sound sits on the crate.
        GameObject arrows = new GameObject("Arrows");
        arrows.transform.parent = crate.transform;
        arrows.AddComponent<Renderer>();
        push.arrows = arrows.AddComponent<tk2dSprite>();
        push.sound = crate.AddComponent<AudioSource>();
        push.smokeAnimation = arrows.AddComponent<tk2dSpriteAnimator>();
        // One frame runs before the crate is hit.
        Host.Frame();
        return crate;
    }

    static GameObject Pushing()
    {
        GameObject p = Play();
        Swipe("right");
        Host.Step(1f);
        Host.ControllerHit(p, Crate(p), Vector3.left);
        return p;
    }

    [Fact]
    public void PushesACrateAtAThirdOfTheSpeedAndLetsGoOnATurn()
    {
        GameObject p = Pushing();
        Assert.True(On<PlayerPush>(p));
        Assert.Equal("push", Clip(p));
        Assert.True(Pc(p).isPushing);
        float x = p.transform.position.x;
        Host.Step(0.5f);
        // 100 in 0.5 s is 200 per second, a third of the run speed.
        Assert.Equal(x + 100, p.transform.position.x, 0);

        // Turning away ends the push and clears isPushing.
        Swipe("left");
        Assert.False(On<PlayerPush>(p));
        Assert.False(Pc(p).isPushing);
        Assert.Equal(SwipeDirection.Left, Pc(p).direction);
        NoErrors();
    }

    // A finger circling on the crate wears it down; circling over anything else leaves it be.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CirclingOnTheCrateWearsItDown(bool onCrate)
    {
        GameObject p = Pushing();
        // The crate is found by the name Block gave it; the other block lies 300 behind on layer
        // 0.
        GameObject crate = GameObject.Find("Block18");
        GameObject other = Block(0, p.transform.position + new Vector3(-300, 0, 0), new Vector3(100, 100, 100));
        // The camera object named "CamaraJuego" converts the circle's world points to screen
        // points.
        Camera cam = GameObject.Find("CamaraJuego").GetComponent<Camera>();
        for (int i = 0; i < 9; i++)
        {
            // Nine points on a radius of 20, starting at angle -π and stepping 0.4 rad, cover 3.2
            // rad, just over half a turn.
            Vector3 at = (onCrate ? crate : other).transform.position + new Vector3(Mathf.Cos(i * 0.4f - Mathf.PI), Mathf.Sin(i * 0.4f - Mathf.PI), 0) * 20;
            Host.Touch(new Touch(0, cam.WorldToScreenPoint(at), i == 0 ? TouchPhase.Began : TouchPhase.Moved));
            Host.Frame();
        }
        // Expects resistance 1 after circling on the crate and 2 after circling elsewhere.
        Assert.Equal(onCrate ? 1 : 2, crate.GetComponent<PlayerTriggerPushObjects>().resistance);
        NoErrors();
    }

    // While pushing, a swipe the same way or down is dropped; up and the other way let go.
    [Theory]
    [InlineData("right", true, false)]
    [InlineData("down", true, false)]
    [InlineData("up", false, true)]
    [InlineData("left", false, false)]
    public void PushFilter(string swipe, bool stillPushing, bool jumps)
    {
        GameObject p = Pushing();
        Swipe(swipe);
        // Right and down keep the push without a jump; up ends it and jumps; left ends it with no
        // jump.
        Assert.Equal(stillPushing, On<PlayerPush>(p));
        Assert.Equal(jumps, On<PlayerJumping>(p));
        Assert.NotEqual("attack", Clip(p));
        Assert.False(On<PlayerSliding>(p));
        NoErrors();
    }

    // ---- 11. attacks ----

    [Fact]
    public void AttackFiresAPooledBulletTheWayHeFacesParkedAfterItsLifeOrAHit()
    {
        GameObject p = Play();
        Swipe("right");
        Host.Step(1f);
        Swipe("right");
        Assert.Equal("attack", Clip(p));
        GameObject bullet = Bullet(p);
        // The fired bullet is a runtime copy of a "Bullet" object.
        Assert.Equal("Bullet(Clone)", bullet.name);
        float x = bullet.transform.position.x;
        Host.Step(0.5f);
        // It covers more than 300 in 0.5 s.
        Assert.True(bullet.transform.position.x > x + 300);
        Host.Step(0.5f);
        Assert.Equal("run", Clip(p));
        Host.Step(0.3f);
        // By 1.3 s after the shot it sits at (-6000, -6000, 0) and reports itself not alive.
        Assert.Equal(new Vector3(-6000, -6000, 0), bullet.transform.position);
        Assert.False(bullet.GetComponent<Bullet>().GetBulletAlive());

        Swipe("left");
        Host.Step(1f);
        Swipe("left");
        bullet = Bullet(p);
        // After turning and running left, the bullet faces 180 and moves more than 100 left in 0.2
        // s.
        Assert.Equal(180f, bullet.transform.eulerAngles.y);
        x = bullet.transform.position.x;
        Host.Step(0.2f);
        Assert.True(bullet.transform.position.x < x - 100);
        // Hitting a block on layer 20 parks it at once, makes it kinematic and leaves no live
        // bullet.
        Host.Collide(bullet, Block(20, bullet.transform.position, new Vector3(50, 50, 100)));
        Assert.Equal(new Vector3(-6000, -6000, 0), bullet.transform.position);
        Assert.True(bullet.rigidbody.isKinematic);
        Assert.Null(Bullet(p));
        NoErrors();
    }

    // ---- 12. hit and death ----

    [Fact]
    public void HitKnocksBackLetsEnemiesThroughThenRunsAgain()
    {
        GameObject p = Play();
        Swipe("right");
        Host.Step(1f);
        PlayerManager.Instance.DamageRecive();
        // One hit leaves health at 2 and plays the die clip with the spark effect.
        Assert.Equal(2, GameManager.Instance.level.health);
        Assert.True(On<PlayerDamage>(p));
        Assert.Equal("die", Clip(p));
        Assert.Equal("spark", Pc(p).effectAnimation.CurrentClip.name);
        // Layers 20 and 27 stop colliding with layer 29 during the hit.
        Assert.True(Physics.GetIgnoreLayerCollision(29, 20));
        Assert.True(Physics.GetIgnoreLayerCollision(29, 27));
        float x = p.transform.position.x;
        Host.Step(0.3f);
        // He is knocked back 120 in 0.3 s, against his running direction.
        Assert.Equal(x - 120, p.transform.position.x, 0);
        Host.Step(0.8f);
        Assert.Equal("run", Clip(p));
        Assert.True(On<PlayerRunning>(p));
        // At 1.1 s he runs again, but layer 20 is still ignored; by 2.6 s both layers collide
        // again.
        Assert.True(Physics.GetIgnoreLayerCollision(29, 20));
        Host.Step(1.5f);
        Assert.False(Physics.GetIgnoreLayerCollision(29, 20));
        Assert.False(Physics.GetIgnoreLayerCollision(29, 27));
        NoErrors();
    }

    // The last heart: on the ground the death clip where he stands, in the air the fall clip and a drop.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LastHeartKillsThePlayer(bool grounded)
    {
        // The grounded case stands still after Play; the air case is rising from Jumping.
        GameObject p = grounded ? Play() : Jumping();
        // Health is set to 1 so this one hit kills him.
        GameManager.Instance.level.health = 1;
        Vector3 at = p.transform.position;
        PlayerManager.Instance.DamageRecive();
        Assert.Equal(0, GameManager.Instance.level.health);
        Assert.True(Pc(p).isDeath);
        Assert.Equal(grounded ? "die2" : "fall", Clip(p));
        // Death moves the player to layer 1.
        Assert.Equal(1, p.layer);
        Host.Step(0.5f);
        Assert.Equal(grounded ? "die2" : "fall", Clip(p));
        Host.Step(0.6f);
        // x is unchanged after 1.1 s; y stays put on the ground and drops in the air.
        Assert.Equal(at.x, p.transform.position.x, 0);
        Assert.Equal(grounded, p.transform.position.y == at.y);
        Assert.True(p.transform.position.y <= at.y);
        NoErrors();
    }

    // The run that followed a hit does not take over the death clip when it ends.
    [Fact]
    public void DeathAfterAHitKeepsItsClip()
    {
        GameObject p = Play();
        Swipe("right");
        // The hit lands just after the run starts; by 1.2 s he is running again.
        PlayerManager.Instance.DamageRecive();
        Host.Step(1.2f);
        Assert.Equal("run", Clip(p));
        GameManager.Instance.level.health = 1;
        // With health at 1 the second hit kills, and "die2" still plays 1 s later.
        PlayerManager.Instance.DamageRecive();
        Host.Step(1f);
        Assert.Equal("die2", Clip(p));
        NoErrors();
    }
}
