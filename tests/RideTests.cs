/*
 * Drives the player through each ride that level objects start: ski, hoop flight, car, cannon, big
 * jump and pendulum. Each test builds the trigger with Make, fires it through Host and steps time.
 * It then asserts which player component is enabled, which controller and clip are in use and
 * where the player went. Every test but one starts from a fresh Level1_1 player; the exception
 * boots and enters Level1_2 with the driving flag already set. Each test ends with NoErrors, and
 * WorldTests builds its level objects with Make as well.
 */
using UnityEngine;
using Xunit;

public class RideTests : GameTest
{
    // A level object with component T on a 100-unit box, its inspector references filled.
    internal static T Make<T>(string name, Vector3 position, float angle = 0, int layer = 0, string tag = "Untagged") where T : Component
    {
        GameObject go = new GameObject(name);
        // Adding T to an inactive object holds back its Awake and OnEnable until SetActive(true)
        // below, after Scenes.Placeholders has filled it; on an active object they would run at
        // once against unset references.
        go.SetActive(false);
        go.transform.position = position;
        go.transform.eulerAngles = new Vector3(0, 0, angle);
        go.layer = layer;
        go.tag = tag;
        go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 100);
        T t = go.AddComponent<T>();
        Scenes.Placeholders(t);
        go.SetActive(true);
        return t;
    }

    static string Clip(GameObject player)
    {
        // Reads the name of the clip playing on the controller's davidAnimation, which is how
        // these tests tell which animation a ride put the player in.
        return player.GetComponent<PlayerController>().davidAnimation.CurrentClip.name;
    }

    [Fact]
    public void SkiMarkerStartsTheRideSlopeMovesItFinalMarkerJumpsOff()
    {
        GameObject player = Level("Level1_1");
        PlayerController pc = player.GetComponent<PlayerController>();
        PlayerTriggerSki start = Make<PlayerTriggerSki>("Ski", player.transform.position);
        start.direction = SwipeDirection.Right;
        Host.Trigger(player, start.gameObject);
        Host.Frame();
        Host.Ground(player, false);

        Assert.True(player.GetComponent<PlayerSki>().enabled);
        Assert.Equal("ski", Clip(player));
        // Skiing narrows the sprite: its x scale is expected 20 below the controller's default,
        // and the final marker must restore the whole default vector.
        Assert.Equal(pc.defaultScaleAnimation.x - 20, pc.davidSprite.scale.x);
        // The ski start must leave collisions between layers 16 and 29 enabled.
        Assert.False(Physics.GetIgnoreLayerCollision(16, 29));

        // The slope, 8 degrees down, tilts the player and sends him along it; one 30 degrees
        // steeper sends him along it too but doesn't tilt him.
        GameObject slope = Make<Transform>("Slope", Vector3.zero, 352, 16).gameObject;
        // before is taken once the slope exists, so the 0.2 step alone accounts for the move: over
        // 100 right and downward.
        Vector3 before = player.transform.position;
        Host.ControllerHit(player, slope, Vector3.up);
        Host.Step(0.2f);
        // Unity reports eulerAngles in 0 to 360, so an 8-degree downward tilt reads 352, not -8;
        // the last argument is the number of decimal places compared.
        Assert.Equal(352, player.transform.eulerAngles.z, 1);
        Assert.True(player.transform.position.x > before.x + 100 && player.transform.position.y < before.y);
        // 322 is 352 minus 30; the 352 tilt from the first slope must survive this hit.
        Host.ControllerHit(player, Make<Transform>("Steep", Vector3.zero, 322, 16).gameObject, Vector3.up);
        Assert.Equal(352, player.transform.eulerAngles.z, 1);

        // With final set, the same trigger type ends the ride: skiing off, jumping on, movement
        // allowed and the sprite scale back to default.
        PlayerTriggerSki final = Make<PlayerTriggerSki>("SkiFinal", player.transform.position);
        final.final = true;
        Host.Trigger(player, final.gameObject);
        Host.Frame();
        Assert.False(player.GetComponent<PlayerSki>().enabled);
        Assert.True(player.GetComponent<PlayerJumping>().enabled);
        Assert.True(pc.canMove);
        Assert.Equal(pc.defaultScaleAnimation, pc.davidSprite.scale);
        NoErrors();
    }

    [Fact]
    public void HoopFliesThePlayerByTiltHandTurnsHimFinalTriggerEndsIt()
    {
        GameObject player = Level("Level1_1");
        PlayerController pc = player.GetComponent<PlayerController>();
        PlayerTriggerFly hoop = Make<PlayerTriggerFly>("Hoop", player.transform.position);
        // gravityTime 1 splits the test: the first 0.5 step lies before it, so the player must
        // rise, while after the further 1 step, 1.5 in all, he must fall.
        hoop.velocity = 1;
        hoop.gravity = 1000;
        hoop.right = true;
        hoop.gravityTime = 1;
        Host.Trigger(player, hoop.gameObject);
        Host.Frame();
        Host.Ground(player, false);

        Assert.True(player.GetComponent<PlayerFly>().enabled);
        // Flight swaps the input source to the accelerometer controller; the FinalFly trigger is
        // expected to swap it back to the swipe controller.
        Assert.IsType<AccelerometerController>(pc.controller);

        // Tilted up: forward and up before the gravity time.
        Vector3 p0 = player.transform.position;
        // A y tilt of 0.5 counts as tilted up: within 0.5 the player must cover more than 200
        // right and 100 up.
        Host.Tilt(new Vector3(0, 0.5f, 0));
        Host.Step(0.5f);
        Assert.True(player.transform.position.x > p0.x + 200 && player.transform.position.y > p0.y + 100);

        // Level, after the gravity time: he falls.
        Host.Tilt(Vector3.zero);
        Host.Step(1f);
        // p2 is taken after the gravity time has passed, so the next 0.2 step measures the fall
        // alone.
        Vector3 p2 = player.transform.position;
        Host.Step(0.2f);
        Assert.True(player.transform.position.y < p2.y);

        // A hand turns him left.
        GameObject hand = Scenes.Marker("Hand", 0, "handLeft", player.transform.position);
        Host.Trigger(player, hand);
        // p3 is taken after the hand trigger, so the 0.2 step shows the turn as x dropping below
        // it.
        Vector3 p3 = player.transform.position;
        Host.Step(0.2f);
        Assert.True(player.transform.position.x < p3.x);

        // The final trigger is placed at p3, where the player stood before the last step.
        Host.Trigger(player, Make<PlayerTriggerFinalFly>("FinalFly", p3).gameObject);
        Host.Frame();
        Assert.False(player.GetComponent<PlayerFly>().enabled);
        Assert.True(player.GetComponent<PlayerJumping>().enabled);
        Assert.IsType<SwipeController>(pc.controller);
        NoErrors();
    }

    [Fact]
    public void CarTriggerPutsThePlayerInTheCarItDrivesJumpsCrashesAndTheFinalTriggerLetsHimOut()
    {
        GameObject player = Level("Level1_1");
        PlayerController pc = player.GetComponent<PlayerController>();
        // PlayerCar serves both as the entry trigger and, with final set, as the exit; direction
        // Right is the way the car is expected to drive.
        PlayerCar car = Make<PlayerCar>("Car", player.transform.position);
        car.direction = SwipeDirection.Right;
        Host.Trigger(player, car.gameObject);
        Host.Frame();

        PlayerDriving driving = player.GetComponent<PlayerDriving>();
        Assert.True(driving.enabled);
        Assert.True(pc.isDriving);
        Assert.Equal("car", Clip(player));
        // The car's visuals are a spawned object found by the name CarAnimations(Clone), carrying
        // CarSounds; the entry trigger itself is switched off.
        Assert.NotNull(GameObject.Find("CarAnimations(Clone)").GetComponent<CarSounds>());
        Assert.False(car.gameObject.activeSelf);

        // On the ground it drives right at full speed.
        float x = player.transform.position.x;
        Host.Step(0.5f);
        // More than 400 in 0.5 means faster than 800 units per second along x.
        Assert.True(player.transform.position.x > x + 400);

        // A swipe up jumps the car.
        Swipe("up");
        // The ground is taken away after the swipe so the jump has air to rise in; Scenes.Land
        // then puts the car back down before the next check.
        Host.Ground(player, false);
        float y = player.transform.position.y;
        Host.Step(0.1f);
        Assert.True(player.transform.position.y > y + 50);
        Scenes.Land(player);
        Host.Frame();

        // Landed, the car falls off an edge at the plain gravity again, not the jump's triple one.
        Host.Step(0.3f);
        Host.Ground(player, false);
        Host.Step(0.04f);
        // vy is read one frame before the check, so the difference is one frame of gravity: with
        // plain gravity of 2000 it is -2000 times deltaTime, compared to whole units; triple
        // gravity would make it three times larger.
        float vy = pc.davidController.velocity.y;
        Host.Frame();
        Assert.Equal(-2000 * Time.deltaTime, pc.davidController.velocity.y - vy, 0);
        Scenes.Land(player);
        Host.Frame();

        // A crash costs a heart, once.
        int health = GameManager.Instance.level.health;
        // The second hit follows the first with no frame between and must cost nothing more;
        // driving stays enabled after the crash.
        GameObject obstacle = Make<Transform>("Crash", Vector3.zero, 0, 29).gameObject;
        Host.ControllerHit(player, obstacle, Vector3.left);
        Host.ControllerHit(player, obstacle, Vector3.left);
        Assert.Equal(health - 1, GameManager.Instance.level.health);
        Assert.True(driving.enabled);

        PlayerCar final = Make<PlayerCar>("FinalCar", player.transform.position);
        final.final = true;
        Host.Trigger(player, final.gameObject);
        Host.Frame();
        Assert.False(driving.enabled);
        // Leaving the car removes the CarAnimations(Clone) object, so Find returns null, and hands
        // the player to running rather than jumping as the other rides do.
        Assert.Null(GameObject.Find("CarAnimations(Clone)"));
        Assert.True(player.GetComponent<PlayerRunning>().enabled);
        NoErrors();
    }

    [Fact]
    public void PlayerThatStartsInTheCarDrivesFromTheLevelStart()
    {
        Boot();
        // The flag is set on the player before the level is entered, and the entry must start him
        // driving: PlayerDriving on, the car object spawned, and over 200 right within 0.3.
        Scenes.Player().GetComponent<PlayerController>().isDriving = true;
        GameObject player = Scenes.EnterLevel("Level1_2");
        Assert.True(player.GetComponent<PlayerDriving>().enabled);
        Assert.NotNull(GameObject.Find("CarAnimations(Clone)"));
        float x = player.transform.position.x;
        Host.Step(0.3f);
        Assert.True(player.transform.position.x > x + 200);
        NoErrors();
    }

    [Fact]
    public void CannonPutsThePlayerInItsMouthAndShootsHimAlongItsAngleThenHeFalls()
    {
        GameObject player = Level("Level1_1");
        // The trigger sits on a child of a bare Cannon object 300 right of the player and turned
        // to 330 degrees; Unity keeps the child's world position when it is parented.
        GameObject barrel = new GameObject("Cannon");
        barrel.transform.position = player.transform.position + new Vector3(300, 0, 0);
        barrel.transform.eulerAngles = new Vector3(0, 0, 330);
        PlayerCannonTrigger cannon = Make<PlayerCannonTrigger>("Mouth", barrel.transform.position);
        cannon.transform.parent = barrel.transform;
        // Because localScale is set after parenting, it is relative to the barrel.
        cannon.transform.localScale = new Vector3(40, 20, 1);
        Host.Trigger(player, cannon.gameObject);
        Host.Ground(player, false);
        Vector3 mouth = player.transform.position;
        // At the moment of the trigger, before any step, the player is snapped 20 right of and 20
        // below the mouth's position, with z at 0.
        Assert.Equal(new Vector3(cannon.transform.position.x + 20, cannon.transform.position.y - 20, 0), mouth);
        Assert.True(player.GetComponent<PlayerCannon>().enabled);

        // 60 degrees up to the right at jumpSpeed * jumpForce.
        Host.Step(0.1f);
        Vector3 d = player.transform.position - mouth;
        // tan 60 is about 1.73, so a d.y/d.x between 1.4 and 1.75 accepts the 60-degree line with
        // some bending from gravity; a d.x over 100 in 0.1 shows the shot has speed.
        Assert.True(d.x > 100 && d.y / d.x > 1.4 && d.y / d.x < 1.75);

        // The launch clip ends: he falls on, with input still blocked.
        Host.Step(1f);
        // After a further 1 the launch is over and PlayerJumping, playing longFall, has taken
        // over.
        Assert.True(player.GetComponent<PlayerJumping>().enabled);
        Assert.Equal("longFall", Clip(player));
        NoErrors();
    }

    [Fact]
    public void BigJumpGoesBallisticOrTweensToItsTargetWithInputLocked()
    {
        GameObject player = Level("Level1_1");
        PlayerController pc = player.GetComponent<PlayerController>();
        // With a target: a tween there, input locked.
        GameObject target = new GameObject("Target");
        // The target is at (1000, 500) with time 1, so the 1.1 step outlasts the tween; the player
        // must end 120 below the target, at (1000, 380, 0).
        target.transform.position = new Vector3(1000, 500, 0);
        PlayerTriggerFly toTarget = Make<PlayerTriggerFly>("BigJumpTarget", player.transform.position);
        toTarget.bigJump = true;
        toTarget.target = target;
        toTarget.time = 1;
        Host.Trigger(player, toTarget.gameObject);
        Host.Ground(player, false);
        // canMove false straight after the trigger is the locked input, and the clip is bigJump.
        Assert.False(pc.canMove);
        Assert.Equal("bigJump", Clip(player));
        Host.Step(1.1f);
        Assert.Equal(new Vector3(1000, 500 - 120, 0), player.transform.position);

        // Without: put on the trigger and thrown along its angle.
        PlayerTriggerFly jump = Make<PlayerTriggerFly>("BigJump", new Vector3(1100, 400, 0), 45);
        jump.bigJump = true;
        jump.target = null;
        Host.Trigger(player, jump.gameObject);
        // Without a target the player is placed exactly on the trigger at (1100, 400, 0) and
        // thrown along its 45-degree angle: over 300 right and 100 up within 0.5.
        Assert.Equal(jump.transform.position, player.transform.position);
        Host.Step(0.5f);
        Vector3 d = player.transform.position - jump.transform.position;
        Assert.True(d.x > 300 && d.y > 100);
        // A swipe during the throw must leave PlayerBigJump enabled.
        Swipe("left");
        Assert.True(player.GetComponent<PlayerBigJump>().enabled);
        NoErrors();
    }

    [Fact]
    public void PendulumCarriesThePlayerThroughItsSwingThenLetsHimFall()
    {
        GameObject player = Level("Level1_1");
        GameObject rotor = new GameObject("Rotor");
        // The rotor is 400 above the player and the trigger 300 below the rotor, so 100 above the
        // player; as the rotor's child, the trigger swings when the rotor turns.
        rotor.transform.position = player.transform.position + new Vector3(0, 400, 0);
        PlayerTriggerPendulum pendulum = Make<PlayerTriggerPendulum>("Pendulum", rotor.transform.position + new Vector3(0, -300, 0));
        pendulum.transform.parent = rotor.transform;
        pendulum.rotor = rotor.transform;
        // PendulumCollider is the box Make added. It must be solid while the player rides and a
        // trigger again once he has let go and a further 1 has passed.
        pendulum.PendulumCollider = pendulum.GetComponent<BoxCollider>();
        Host.Frame();
        Host.Trigger(player, pendulum.gameObject);
        Host.Ground(player, false);

        Assert.True(player.GetComponent<PlayerSwingPendulum>().enabled);
        Assert.Same(pendulum.transform, player.transform.parent);
        Assert.False(pendulum.PendulumCollider.isTrigger);
        Host.Step(1f);
        float mid = rotor.transform.eulerAngles.z;
        // After 1 the rotor's z must lie strictly between 10 and 80, mid-swing, with the player
        // still parented to the pendulum.
        Assert.True(mid > 10 && mid < 80);
        Assert.Same(pendulum.transform, player.transform.parent);

        // At the far angle he lets go and falls.
        Host.Step(1.2f);
        // By 2.2 in all the rotor is at 88 to 90 degrees, and the player is unparented and handed
        // to PlayerJumping.
        Assert.InRange(rotor.transform.eulerAngles.z, 88, 90);
        Assert.Null(player.transform.parent);
        Assert.False(player.GetComponent<PlayerSwingPendulum>().enabled);
        Assert.True(player.GetComponent<PlayerJumping>().enabled);
        float y = player.transform.position.y;
        Host.Step(0.2f);
        Assert.True(player.transform.position.y < y);
        Host.Step(1f);
        Assert.True(pendulum.PendulumCollider.isTrigger);
        NoErrors();
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(16, true)]
    [InlineData(17, true)]
    [InlineData(18, false)]
    public void FlightEndsOnGroundSlopesAndRampsOnly(int layer, bool ends)
    {
        // Starts a hoop flight with only right set, then hits the player with an upward normal
        // from a surface on the given layer. Layers 0, 16 and 17 must end the flight, restoring
        // running and the swipe controller; layer 18 leaves PlayerFly on.
        GameObject player = Level("Level1_1");
        PlayerTriggerFly hoop = Make<PlayerTriggerFly>("Hoop", player.transform.position);
        hoop.right = true;
        Host.Trigger(player, hoop.gameObject);
        Host.ControllerHit(player, Make<Transform>("Surface", Vector3.zero, 0, layer).gameObject, Vector3.up);
        Assert.Equal(!ends, player.GetComponent<PlayerFly>().enabled);
        Assert.Equal(ends, player.GetComponent<PlayerRunning>().enabled);
        Assert.Equal(ends, player.GetComponent<PlayerController>().controller is SwipeController);
        NoErrors();
    }
}
