/*
 * Exercises the moving and breakable level objects: platforms that swing or sink and come back,
 * crates pushed and worn down by circling touches, pressure buttons that raise a door, walls that
 * break and are restored, a falling bridge, a portal that brings a boss back, and the following
 * camera. Objects come from RideTests.Make, so their references are filled before they wake. Crate
 * sets up a push from a swipe and a side hit with the camera spring at 0, and Circle then feeds
 * circling touches one frame at a time.
 */
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    [Fact]
    public void PendulumPlatformShakesAndDropsAndTheSinkingPlatformSinksThenBothComeBack()
    {
        GameObject player = Level("Level1_1");
        PlayerTriggerPendulumPlataform pendulum = RideTests.Make<PlayerTriggerPendulumPlataform>("Swing", Vector3.zero, 0, 0, "Pendulum");
        pendulum.box = pendulum.gameObject;
        pendulum.fallVelocity = 60;
        pendulum.angle = 300;
        // A hit from above parents the player to the platform. By 0.25 it must have shaken off y
        // 0, by 0.75 climb1 must be off, and by 1.75 it must have swung into 300 to 359. By 4.25
        // it must be back at 0 with climb1 on and its script disabled.
        Host.ControllerHit(player, pendulum.gameObject, Vector3.up);
        Assert.Same(pendulum.transform, player.transform.parent);
        Host.Step(0.25f);
        Assert.NotEqual(0, pendulum.transform.position.y);
        Host.Step(0.5f);
        Assert.False(pendulum.climb1.activeSelf);
        Host.Step(1f);
        Assert.InRange(pendulum.transform.eulerAngles.z, 300, 359);
        Host.Step(2.5f);
        Assert.Equal(0, pendulum.transform.eulerAngles.z);
        Assert.True(pendulum.climb1.activeSelf);
        Assert.False(pendulum.enabled);

        Scenes.Land(player);
        Host.Step(0.5f);
        // A platform tagged Plataform2 at (500, 0, 0) that sinks at velocity 100; its script is
        // disabled before the frame, yet the hit must still parent the player to it.
        PlayerTriggerFallPlataform sinking = RideTests.Make<PlayerTriggerFallPlataform>("Sinking", new Vector3(500, 0, 0), 0, 0, "Plataform2");
        sinking.plataform = sinking.gameObject;
        sinking.velocity = 100;
        sinking.enabled = false;
        Host.Frame();
        Host.ControllerHit(player, sinking.gameObject, Vector3.up);
        Assert.Same(sinking.transform, player.transform.parent);
        Host.Step(1f);
        // Velocity 100 for 1 gives about 100 down, hence y between -110 and -90; after 20.1 in all
        // the platform must be back exactly at (500, 0, 0).
        Assert.InRange(sinking.transform.position.y, -110, -90);
        Host.Step(19.1f);
        Assert.Equal(new Vector3(500, 0, 0), sinking.transform.position);
        NoErrors();
    }

    // A finger down on the object, then moved round it, one touch a frame: samples of eight points.
    static void Circle(Component target, int samples)
    {
        Camera cam = GameObject.Find("CamaraJuego").GetComponent<Camera>();
        Vector2 centre = cam.WorldToScreenPoint(target.transform.position);
        // Each sample is eight touches 30 pixels from the object's screen point, at -90, -70 and
        // on up to 50 degrees, sweeping 140 degrees from straight below. The loop runs samples * 8
        // + 1 times, so Circle(target, 1) sends nine touches, the ninth back at -90.
        for (int i = 0; i <= samples * 8; i++)
        {
            float a = (-90 + (i % 8) * 20) * Mathf.Deg2Rad;
            // Only the first touch is Began and every later one is Moved, so together they form
            // one drag.
            Host.Touch(new Touch(0, centre + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 30, i == 0 ? TouchPhase.Began : TouchPhase.Moved));
            Host.Frame();
        }
    }

    static PlayerTriggerPushObjects Crate(GameObject player, bool rotate)
    {
        // The crate stands 100 right of the player on layer 18 and gets its own AudioSource as
        // sound; the frame lets it start before the push.
        PlayerTriggerPushObjects crate = RideTests.Make<PlayerTriggerPushObjects>("Crate", player.transform.position + new Vector3(100, 0, 0), 0, 18);
        crate.rotate = rotate;
        crate.sound = crate.gameObject.AddComponent<AudioSource>();
        Host.Frame();
        Swipe("right");
        // The right swipe and a hit with a left-facing normal put the player into PlayerPush
        // against the crate.
        Host.ControllerHit(player, crate.gameObject, Vector3.left);
        // The camera holds still while the finger circles.
        GameManager.Instance.ChangeCameraSpring(0);
        Host.Frame();
        return crate;
    }

    [Fact]
    public void CirclesOnAPushedCrateWearItsResistanceThenItSlidesUntilBlockedAndBecomesGround()
    {
        GameObject player = Level("Level1_1");
        PlayerTriggerPushObjects crate = Crate(player, false);
        PlayerController pc = player.GetComponent<PlayerController>();
        Assert.True(player.GetComponent<PlayerPush>().enabled);
        Assert.True(crate.enabled);

        Circle(crate, 1);
        // After one sample resistance reads 1; the second sample plus 0.5 must set the crate
        // sliding more than 50 right.
        Assert.Equal(1, crate.resistance);
        float x = crate.transform.position.x;
        Circle(crate, 1);
        Host.Step(0.5f);
        Assert.True(crate.transform.position.x > x + 50);

        // A wall ahead: the slide stops and the crate becomes ground.
        RideTests.Make<Transform>("Wall", crate.transform.position + new Vector3(150, 0, 0));
        // With a wall 150 ahead, within 0.1 the crate must be on layer 0 with tag Aux, its script
        // disabled and the player running again.
        Host.Step(0.1f);
        Assert.Equal(0, crate.gameObject.layer);
        Assert.Equal("Aux", crate.tag);
        Assert.False(crate.enabled);
        Assert.True(player.GetComponent<PlayerRunning>().enabled);
        NoErrors();
    }

    [Fact]
    public void CirclesOnARotatingObjectToppleIt()
    {
        GameObject player = Level("Level1_1");
        PlayerTriggerPushObjects column = Crate(player, true);
        // With resistance set to 1, a single sample topples the column: layer 0 at once, and z at
        // 270 to whole degrees after 0.5.
        column.resistance = 1;
        Circle(column, 1);
        Assert.Equal(0, column.gameObject.layer);
        Host.Step(0.5f);
        Assert.Equal(270, column.transform.eulerAngles.z, 0);
        NoErrors();
    }

    [Fact]
    public void ObjectsPushedOntoEveryButtonSinkThemAndTheDoorRises()
    {
        Level("Level1_1");
        PlayerPushButton buttons = RideTests.Make<PlayerPushButton>("Buttons", new Vector3(1000, 0, 0));
        // door comes filled by Make; moving it to (1500, 0, 0) makes its y the measure of the
        // rise.
        buttons.door.transform.position = new Vector3(1500, 0, 0);
        PushButton[] all = new PushButton[2];
        PlayerTriggerPushObjects[] crates = new PlayerTriggerPushObjects[2];
        // Each button sits under its own holder, itself a child of the PlayerPushButton, 200 apart
        // from x 1000. Its crate starts 10 right and 100 above it on layer 18.
        for (int i = 0; i < 2; i++)
        {
            GameObject holder = new GameObject("Holder" + i);
            holder.transform.parent = buttons.transform;
            all[i] = RideTests.Make<PushButton>("Button" + i, new Vector3(1000 + 200 * i, 0, 0));
            all[i].transform.parent = holder.transform;
            crates[i] = RideTests.Make<PlayerTriggerPushObjects>("Crate" + i, new Vector3(1010 + 200 * i, 100, 0), 0, 18);
        }
        buttons.buttons = all;
        Host.Frame();

        // A crate colliding with a button becomes its child. After 3 that button must be pressed
        // and sunk to y -260, while one of two pressed leaves the door at 0.
        Host.Collide(all[0].gameObject, crates[0].gameObject);
        Assert.Same(all[0].transform, crates[0].transform.parent);
        Host.Step(3f);
        Assert.Equal(ButtonState.press, all[0].state);
        Assert.Equal(-260, all[0].transform.position.y, 0);
        Assert.Equal(0, buttons.door.transform.position.y);

        Host.Collide(all[1].gameObject, crates[1].gameObject);
        Host.Step(5f);
        // With both buttons pressed the door must reach y 300 within 5 more.
        Assert.Equal(300, buttons.door.transform.position.y, 0);
        NoErrors();
    }

    [Theory]
    [InlineData(29, false, true)]   // the player against a trigger wall
    [InlineData(19, true, true)]    // a bullet
    [InlineData(15, true, true)]    // a boss
    [InlineData(20, true, false)]   // an enemy does not break it
    public void WallBreaksIntoRuinsWithParticlesAndIsBuiltAgain(int layer, bool collision, bool breaks)
    {
        Level("Level1_1");
        PlayerBrokenWall wall = RideTests.Make<PlayerBrokenWall>("Wall", new Vector3(800, 60, 0), 0, 31);
        // detectPlayer is on only in the trigger case: the player comes through Host.Trigger,
        // while bullets, bosses and enemies come through Host.Collide.
        wall.detectPlayer = !collision;
        // ParticleNumber 1 picks ParticlesManager's particles[1], which is checked as playing
        // below.
        wall.ParticleNumber = 1;
        wall.wallOptional = null;
        Host.Frame();
        GameObject other = RideTests.Make<Transform>("Other", Vector3.zero, 0, layer).gameObject;
        if (collision)
        {
            Host.Collide(wall.gameObject, other);
        }
        else
        {
            Host.Trigger(wall.gameObject, other);
        }
        // Breaking shows as the box collider off, the wall sprite's alpha at 0 and the ruins'
        // alpha at 1; restoreAll must leave all three in the unbroken state either way.
        Assert.Equal(breaks, !wall.GetComponent<BoxCollider>().enabled);
        Assert.Equal(breaks ? 0 : 1, wall.wall.color.a);
        Assert.Equal(breaks ? 1 : 0, wall.ruins.color.a);
        Assert.Equal(breaks, ParticlesManager.Instance.particles[1].isPlaying);

        wall.restoreAll();
        Assert.True(wall.GetComponent<BoxCollider>().enabled);
        Assert.Equal(1, wall.wall.color.a);
        Assert.Equal(0, wall.ruins.color.a);
        NoErrors();
    }

    [Fact]
    public void BridgeJointsFallAndTheBridgeGoesAfterItsTime()
    {
        GameObject player = Level("Level1_1");
        GameObject bridge = new GameObject("Bridge");
        Rigidbody[] joints = new Rigidbody[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject joint = new GameObject("Joint" + i);
            joint.transform.parent = bridge.transform;
            joints[i] = joint.AddComponent<Rigidbody>();
            // The joints start kinematic under the Bridge object, with the trigger as their
            // sibling.
            joints[i].isKinematic = true;
        }
        TriggerBridge trigger = RideTests.Make<TriggerBridge>("BridgeTrigger", Vector3.zero);
        trigger.transform.parent = bridge.transform;
        trigger.joints = joints;
        Host.Trigger(player, trigger.gameObject);
        // The trigger releases every joint to physics and moves the middle one to layer 2. The
        // bridge object is still active after 1.3 and gone by 1.5.
        Assert.All(joints, j => Assert.False(j.isKinematic));
        Assert.Equal(2, joints[1].gameObject.layer);
        Host.Step(1.3f);
        Assert.True(bridge.activeSelf);
        Host.Step(0.2f);
        Assert.False(bridge.activeSelf);
        NoErrors();
    }

    [Theory]
    [InlineData("Level1_4", "Robot")]
    [InlineData("Level3_4", "BearBoss")]
    public void PortalPutsTheBossBackByItsDistanceAndRestartsIt(string level, string boss)
    {
        GameObject player = Level(level);
        GameObject go = GameObject.Find(boss);
        PlayerTriggerPortal portal = RideTests.Make<PlayerTriggerPortal>("Portal", new Vector3(3000, 60, 0));
        portal.objectNear = go;
        portal.distanceX = 800;
        portal.distanceY = -40;

        // Near enough: left alone.
        go.transform.position = new Vector3(2500, 60, 0);
        Host.Trigger(player, portal.gameObject);
        Assert.Equal(new Vector3(2500, 60, 0), go.transform.position);

        // The portal is at (3000, 60), and the boss at x 2500 above stayed because it was only 500
        // short, within distanceX 800. From (500, 60, 5) the boss moves to x 3000 - 800 = 2200 and
        // y 60 - (-40) = 100, keeping z 5.
        go.transform.position = new Vector3(500, 60, 5);
        Host.Trigger(player, portal.gameObject);
        Assert.Equal(new Vector3(2200, 100, 5), go.transform.position);
        // After the move each boss is restarted: the robot at speed 110, or the bear in bearRun
        // with its CharacterController on.
        if (level == "Level1_4")
        {
            Assert.Equal(110, go.GetComponent<RobotBoss>().speed);
        }
        else
        {
            Assert.Equal(BearState.bearRun, go.GetComponent<BearBoss>().bearState);
            Assert.True(go.GetComponent<CharacterController>().enabled);
        }
        NoErrors();
    }

    [Fact]
    public void CameraFollowsThePlayerLooksAheadFlipsAtTriggersAndStopsAtDeath()
    {
        GameObject player = Level("Level1_1");
        GameObject cam = GameObject.Find("CamaraJuego");
        CameraScrolling scrolling = cam.GetComponent<CameraScrolling>();
        // The camera targets the player from the start but has springiness 0 until the first
        // swipe.
        Assert.Same(player.transform, scrolling.target);
        Assert.Equal(0, scrolling.springiness);

        // The first swipe lets the camera go: it follows with the run, looking ahead right.
        Swipe("right");
        Assert.Equal(10, scrolling.springiness);
        Host.Step(2f);
        // After 2 the camera must lead the player in x by at least 50 and at most lookAhead.
        Assert.InRange(cam.transform.position.x - player.transform.position.x, 50, scrolling.lookAhead);

        FlipCamera flip = RideTests.Make<FlipCamera>("Flip", player.transform.position);
        // The flip trigger sets the camera's side to left and is deactivated; a second later the
        // camera must trail in x by between lookAhead and 300.
        Host.Trigger(player, flip.gameObject);
        Assert.Equal(CameraType.left, scrolling.side);
        Assert.False(flip.gameObject.activeSelf);
        Host.Step(1f);
        Assert.InRange(cam.transform.position.x - player.transform.position.x, -300, -scrolling.lookAhead);

        // Killed in the air: the camera stays where it is.
        Host.Ground(player, false);
        // health 1 makes DamageRecive fatal; the camera drops its target and must not move over
        // the next 1.
        GameManager.Instance.level.health = 1;
        PlayerManager.Instance.DamageRecive();
        Assert.Null(scrolling.target);
        Vector3 at = cam.transform.position;
        Host.Step(1f);
        Assert.Equal(at, cam.transform.position);
        NoErrors();
    }
}
