/*
 * Exercises each boss level through the host's frame loop: most tests get the player from Level,
 * find the boss by name, advance time with Host.Step and deliver contacts with Host.Trigger or
 * Host.Collide against markers from Scenes.Marker, whose layer and tag pick the boss's reaction.
 * Assertions read shared game state: GameManager.Instance.level.health, Physics collision flags
 * between layer 15 and other layers, collider enabled flags, positions and animator clips.
 * Checkpoint restarts are driven by setting CasualDataEntity.checkpointPosition before
 * RestartLevelCheckPoint, and the test then checks that the state it changed earlier has been put
 * back. Every test ends with NoErrors.
 */
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    [Fact]
    public void RobotLandsWaitsDrivesCatchesThePlayerAndRestartsAtItsCheckpoint()
    {
        // Level returns the player object; the boss tests use it as the contact partner when the
        // boss catches him.
        GameObject player = Level("Level1_4");
        GameObject robot = GameObject.Find("Robot");
        RobotBoss boss = robot.GetComponent<RobotBoss>();
        // Landing on Ground starts the robot's wait: 3 s later it still has no horizontal
        // velocity, and by 6.2 s in total it drives right.
        Host.Collide(robot, GameObject.Find("Ground"));
        Host.Step(3f);
        Assert.Equal(0f, robot.rigidbody.velocity.x);
        Host.Step(3.2f);
        Assert.True(robot.rigidbody.velocity.x > 0);

        // The Speed marker is parented under boss.triggers. Meeting it sets speed to 80 and
        // disables its collider so it fires once, and the checkpoint restart further down is
        // expected to enable that collider again.
        GameObject speed = Scenes.Marker("Speed", 2, "Speed", robot.transform.position, boss.triggers.transform);
        Host.Trigger(robot, speed);
        Assert.Equal(80f, boss.speed);
        Assert.False(speed.GetComponent<BoxCollider>().enabled);
        // The sprite scale is saved first so the test can check that hiding and showing leaves its
        // x and y unchanged.
        Vector3 scale = boss.bossSprite.scale;
        // A Damage-tagged marker hides the robot: it moves to z 9 and layers 15 and 29 stop
        // colliding. The DamageAir marker after it brings z back to 0 and speed to 100.
        Host.Trigger(robot, Scenes.Marker("Hide", 0, "Damage", robot.transform.position));
        Assert.Equal(9f, robot.transform.position.z);
        Assert.True(Physics.GetIgnoreLayerCollision(15, 29));
        Host.Trigger(robot, Scenes.Marker("Show", 0, "DamageAir", robot.transform.position));
        Assert.Equal(0f, robot.transform.position.z);
        Assert.Equal(100f, boss.speed);
        Assert.Equal(scale.x, boss.bossSprite.scale.x);
        Assert.Equal(scale.y, boss.bossSprite.scale.y);
        Assert.False(Physics.GetIgnoreLayerCollision(15, 31));

        // Touching the player takes all health at once, and a tenth of a second later the boss
        // component is disabled.
        Host.Trigger(robot, player);
        Host.Step(0.1f);
        Assert.Equal(0, GameManager.Instance.level.health);
        Assert.False(boss.enabled);

        // The robot is expected at BCheck's x after the restart, not at this hand-set checkpoint
        // position.
        CasualDataEntity.checkpointPosition = new Vector3(2000, 60, 0);
        GameManager.Instance.RestartLevelCheckPoint();
        Assert.Equal(GameObject.Find("BCheck").transform.position.x, robot.transform.position.x);
        // One short step lets the restart finish: boss enabled, health 3, speed back from 80 to
        // 100, driving right, the Speed marker armed again and layers 15 and 29 colliding.
        Host.Step(0.1f);
        Assert.True(boss.enabled);
        Assert.Equal(3, GameManager.Instance.level.health);
        Assert.Equal(100f, boss.speed);
        Assert.True(robot.rigidbody.velocity.x > 0);
        Assert.True(speed.GetComponent<BoxCollider>().enabled);
        Assert.False(Physics.GetIgnoreLayerCollision(15, 29));
        NoErrors();
    }

    [Fact]
    public void TankFollowsTheRunningPlayerFiresAtItsPointsBreaksWallsAndRestoresThem()
    {
        GameObject player = Level("Level2_4");
        // GroundPhysics is switched on by hand before the right swipe; one second after the swipe
        // the tank is expected right of its start.
        player.GetComponent<GroundPhysics>().enabled = true;
        GameObject tank = GameObject.Find("TankBoss");
        float x0 = tank.transform.position.x;
        Host.Step(1.2f);
        Swipe("right");
        Host.Step(1f);
        Assert.True(tank.transform.position.x > x0);

        // A Point marker on layer 26 tagged Boss, 300 right of the tank, under BossTriggers and
        // carrying TriggerBulletBoss. The tank fires at it once and its collider goes off.
        GameObject point = Scenes.Marker("Point", 26, "Boss", tank.transform.position + Vector3.right * 300);
        point.transform.parent = GameObject.Find("BossTriggers").transform;
        point.AddComponent<TriggerBulletBoss>();
        Host.Trigger(tank, point);
        Assert.False(point.GetComponent<BoxCollider>().enabled);
        // The fired shot is the one live Bullet; it is expected 200 right of the point and moving
        // up and right.
        Bullet shot = System.Array.Find(Object.FindObjectsOfType(typeof(Bullet)) as Bullet[], b => b.GetBulletAlive());
        Assert.Equal(point.transform.position.x + 200, shot.transform.position.x, 0);
        Assert.True(shot.rigidbody.velocity.x > 0 && shot.rigidbody.velocity.y > 0);

        PlayerBrokenWall wall = Wall(tank.transform.position + Vector3.right * 500);
        Host.Step(0.4f);
        // A boss shot breaks a wall with detectBoss set: its collider and optional renderer go off
        // and the shot is parked at (-6000, -6000, 0).
        Host.Collide(wall.gameObject, shot.gameObject);
        Assert.False(wall.GetComponent<BoxCollider>().enabled);
        Assert.False(wall.wallOptional.renderer.enabled);
        Assert.Equal(new Vector3(-6000, -6000, 0), shot.transform.position);

        // restartObjects is expected to rebuild the broken wall in full (collider, wall alpha 1,
        // optional renderer) and re-arm the fire point's collider.
        tank.GetComponent<TankBoss>().restartObjects();
        Assert.True(wall.GetComponent<BoxCollider>().enabled);
        Assert.Equal(1f, wall.wall.color.a);
        Assert.True(wall.wallOptional.renderer.enabled);
        Assert.True(point.GetComponent<BoxCollider>().enabled);
        NoErrors();
    }

    [Fact]
    public void BearRunsJumpsFliesShootingThenCatchesThePlayerAndRestarts()
    {
        GameObject player = Level("Level3_4");
        GameObject bearObj = GameObject.Find("BearBoss");
        BearBoss bear = bearObj.GetComponent<BearBoss>();
        float x0 = bearObj.transform.position.x;
        Host.Step(0.5f);
        Assert.True(bearObj.transform.position.x > x0);

        // Both markers are tagged Fly: the first puts the bear in bearFall, and a second one 0.3 s
        // later, while it falls, puts it in bearFly and moves it to (3000, 800, 0).
        Host.Trigger(bearObj, Scenes.Marker("Drop", 2, "Fly", bearObj.transform.position));
        Assert.Equal(BearState.bearFall, bear.bearState);
        Host.Step(0.3f);
        Host.Trigger(bearObj, Scenes.Marker("Fly", 2, "Fly", bearObj.transform.position));
        Assert.Equal(BearState.bearFly, bear.bearState);
        Assert.Equal(new Vector3(3000, 800, 0), bearObj.transform.position);
        // By 3.1 s into the flight it is shooting with one live bullet, and one second later there
        // are two.
        Host.Step(3.1f);
        Assert.True(bear.isShooting);
        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType(typeof(Bullet)) as Bullet[], b => b.GetBulletAlive()));
        Host.Step(1f);
        Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType(typeof(Bullet)) as Bullet[], b => b.GetBulletAlive()).Length);

        Host.Trigger(bearObj, player);
        Assert.Equal(0, GameManager.Instance.level.health);

        // After the restart the bear is back in bearRun at BCheck. It stays there while the player
        // is at the level start and runs once the player is moved 1600 to its right.
        CasualDataEntity.checkpointPosition = Scenes.LevelStart;
        GameManager.Instance.RestartLevelCheckPoint();
        Assert.Equal(BearState.bearRun, bear.bearState);
        Vector3 at = GameObject.Find("BCheck").transform.position;
        Host.Step(0.5f);
        Assert.Equal(at.x, bearObj.transform.position.x, 0);
        player.transform.position = at + Vector3.right * 1600;
        Host.Step(0.5f);
        Assert.True(bearObj.transform.position.x > at.x);

        // A retry that reloads the level: the new bear meets layer 23 again.
        Assert.True(Physics.GetIgnoreLayerCollision(15, 23));
        // Three seconds after RestartLevel, the BearBoss found by name is a different instance
        // from the one held before.
        GameManager.Instance.RestartLevel();
        Host.Step(3f);
        Assert.NotSame(bear, GameObject.Find("BearBoss").GetComponent<BearBoss>());
        Assert.False(Physics.GetIgnoreLayerCollision(15, 23));
        NoErrors();
    }

    [Fact]
    public void LionRunsJumpsCatchesThePlayerAndTheSandRisesAndRestarts()
    {
        GameObject player = Level("Level4_4");
        GameObject lionObj = GameObject.Find("LionBoss");
        GameObject sand = GameObject.Find("SandBoss");
        // sand0 is the sand's starting height; the later ranges are measured from it.
        float x0 = lionObj.transform.position.x, sand0 = sand.transform.position.y;
        Host.Step(1.5f);
        Assert.True(lionObj.transform.position.x > x0);

        float y0 = lionObj.transform.position.y;
        // A Jump marker tagged Damage lifts the lion within 0.1 s.
        Host.Trigger(lionObj, Scenes.Marker("Jump", 2, "Damage", lionObj.transform.position));
        Host.Step(0.1f);
        Assert.True(lionObj.transform.position.y > y0);

        Host.Trigger(lionObj, player);
        Assert.Equal(0, GameManager.Instance.level.health);

        // The sand keeps rising after the catch: 15 s later it is 700 to 1100 above its start. The
        // checkpoint restart puts it back at sand0 exactly and the lion at BCheck's x.
        Host.Step(15f);
        Assert.InRange(sand.transform.position.y, sand0 + 700, sand0 + 1100);
        CasualDataEntity.checkpointPosition = new Vector3(2000, 60, 0);
        GameManager.Instance.RestartLevelCheckPoint();
        Assert.Equal(sand0, sand.transform.position.y, 0);
        Assert.Equal(GameObject.Find("BCheck").transform.position.x, lionObj.transform.position.x, 0);
        // The rise starts again from sand0, so 9 s after the restart the sand is expected 699 to
        // 740 above it.
        Host.Step(9f);
        Assert.InRange(sand.transform.position.y, sand0 + 699, sand0 + 740);

        GameObject statue = GameObject.Find("EstatuaBase");
        float statueY = statue.transform.position.y;
        // An End marker tagged Explosion lowers EstatuaBase by exactly 250 within 1.1 s.
        Host.Trigger(lionObj, Scenes.Marker("End", 2, "Explosion", lionObj.transform.position));
        Host.Step(1.1f);
        Assert.Equal(statueY - 250, statue.transform.position.y, 0);
        NoErrors();
    }

    // A single clip or none in a sound list: the lion still roars at a pause and runs on.
    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 0)]
    public void LionPausesAndRunsOnWithOneOrNoClip(int runClips, int attackClips)
    {
        Level("Level4_4");
        GameObject lionObj = GameObject.Find("LionBoss");
        LionBoss lion = lionObj.GetComponent<LionBoss>();
        AudioClip run = new AudioClip(), roar = new AudioClip();
        // Empty arrays, not null, so the lion chooses from a list of length zero or one.
        lion.lionRunSound = runClips == 0 ? new AudioClip[0] : new[] { run };
        lion.lionAttackpSound = attackClips == 0 ? new AudioClip[0] : new[] { roar };
        Host.Step(1.5f);
        // The Pause marker makes the roar bossSound's clip when there is one; with no attack clip
        // the clip stays null.
        Host.Trigger(lionObj, Scenes.Marker("Pause", 2, "Pause", lionObj.transform.position));
        Assert.Equal(attackClips == 0 ? null : roar, lion.bossSound.clip);
        // After 1.2 s the pause is over and the lion moves within 0.2 s. The clip is then the run
        // sound, or the roar left in place when there is no run clip.
        Host.Step(1.2f);
        float x = lionObj.transform.position.x;
        Host.Step(0.2f);
        Assert.True(lionObj.transform.position.x > x);
        Assert.Equal(runClips == 0 ? roar : run, lion.bossSound.clip);
        NoErrors();
    }

    [Fact]
    public void GoliathAttacksOnceWhenHeCatchesThePlayerAfterAnAttackMarker()
    {
        GameObject player = Level("Level5_4");
        GameObject goliathObj = GameObject.Find("GoliathBoss");
        tk2dSpriteAnimator animator = goliathObj.GetComponent<tk2dSpriteAnimator>();
        Host.Step(1.5f);
        // After an Attack marker tagged Boss the animator still plays run 0.6 s later.
        Host.Trigger(goliathObj, Scenes.Marker("Attack", 2, "Boss", goliathObj.transform.position));
        Host.Step(0.6f);
        Assert.Equal("run", animator.CurrentClip.name);

        // A catch after the marker plays attack2 once. It does not loop, so it stops after its
        // Length, 0.5 s unless Host.ClipLengths gives another value, and one second later it is no
        // longer playing.
        Host.Trigger(goliathObj, player);
        Host.Step(1f);
        Assert.Equal("attack2", animator.CurrentClip.name);
        Assert.False(animator.Playing);
        NoErrors();
    }

    [Fact]
    public void GoliathStartsWhenThePlayerLeadsAndCatchesHim()
    {
        GameObject player = Level("Level5_4");
        GameObject goliathObj = GameObject.Find("GoliathBoss");
        float x0 = goliathObj.transform.position.x;
        // Goliath stands still for the first 0.5 s and has moved right by 1.5 s.
        Host.Step(0.5f);
        Assert.Equal(x0, goliathObj.transform.position.x);
        Host.Step(1f);
        Assert.True(goliathObj.transform.position.x > x0);

        // The Aux marker sits under BossTriggers; meeting it disables its collider, and the
        // checkpoint restart is expected to enable it again.
        GameObject aux = Scenes.Marker("Aux", 2, "Aux", goliathObj.transform.position, GameObject.Find("BossTriggers").transform);
        Host.Trigger(goliathObj, aux);
        Assert.False(aux.GetComponent<BoxCollider>().enabled);

        Host.Trigger(goliathObj, player);
        Assert.Equal(0, GameManager.Instance.level.health);

        // With the checkpoint 200 left of the level start, Goliath is placed at BCheck on every
        // axis and stays there while the player is behind. Once the player is 600 to his right he
        // moves.
        CasualDataEntity.checkpointPosition = Scenes.LevelStart + Vector3.left * 200;
        GameManager.Instance.RestartLevelCheckPoint();
        Vector3 at = GameObject.Find("BCheck").transform.position;
        Assert.Equal(at, goliathObj.transform.position);
        Assert.True(aux.GetComponent<BoxCollider>().enabled);
        Host.Step(0.5f);
        Assert.Equal(at, goliathObj.transform.position);
        player.transform.position = at + new Vector3(600, 0, 0);
        Host.Step(0.5f);
        Assert.True(goliathObj.transform.position.x > at.x);
        NoErrors();
    }

    [Theory]
    [InlineData("Level1_4", "Robot", 2, "Explosion")]
    [InlineData("Level2_4", "TankBoss", 26, "Explosion")]
    [InlineData("Level3_4", "BearBoss", 2, "Finish")]
    [InlineData("Level4_4", "LionBoss", 2, "Explosion")]
    [InlineData("Level5_4", "GoliathBoss", 2, "Explosion")]
    public void EachBossLevelsEndReachesTheLevelBoardOnce(string level, string bossName, int layer, string tag)
    {
        // The end marker's layer and tag differ by boss: the tank's is on layer 26, and the bear
        // ends on Finish while the others end on Explosion.
        GameObject player = Level(level);
        GameManager gm = GameManager.Instance;
        int index = gm.level.levelIndex;
        Host.Step(1.5f);
        // The player reaching Finish alone does not bring up the level board, even 6 s later; it
        // appears within 3.1 s only after the boss meets its end marker.
        Host.Trigger(player, GameObject.Find("Finish"));
        Host.Step(6f);
        Assert.False(HUD.instance.isLevelBoardActive);

        GameObject boss = GameObject.Find(bossName);
        GameObject marker = Scenes.Marker("End", layer, tag, boss.transform.position);
        Host.Trigger(boss, marker);
        Host.Step(3.1f);
        Assert.True(HUD.instance.isLevelBoardActive);
        // The level's tiempo must be positive, and the next logros entry must be active unless
        // this level was the last entry.
        Assert.True(gm.level.currentLevel.tiempo > 0);
        Assert.True(index + 1 == gm.logros.Count || gm.logros[index + 1].isActiveLevel);
        NoErrors();
    }

    // Contact kills unless the player slides under a waiting bear or an attacking Goliath.
    [Theory]
    [InlineData("Level3_4", "BearBoss", "ChangePosition", true, 3)]
    [InlineData("Level3_4", "BearBoss", "ChangePosition", false, 0)]
    [InlineData("Level3_4", "BearBoss", null, true, 0)]
    [InlineData("Level5_4", "GoliathBoss", "Boss", true, 3)]
    [InlineData("Level5_4", "GoliathBoss", "Boss", false, 0)]
    [InlineData("Level5_4", "GoliathBoss", null, true, 0)]
    public void ASlideUnderAWaitingOrAttackingBossIsTheOnlyEscape(string level, string bossName, string tag, bool sliding, int health)
    {
        // Only a slide while the boss is in the state its marker sets (ChangePosition for the
        // bear, Boss for Goliath) keeps all 3 health. Without the slide, or without the marker,
        // health drops to 0.
        GameObject player = Level(level);
        GameObject boss = GameObject.Find(bossName);
        Host.Step(1.5f);
        if (tag != null)
        {
            Host.Trigger(boss, Scenes.Marker("Marker", 2, tag, boss.transform.position));
        }
        player.GetComponent<PlayerController>().isSliding = sliding;
        Host.Trigger(boss, player);
        Assert.Equal(health, GameManager.Instance.level.health);
        // The 15/29 collision ignore is expected exactly when the player escapes.
        Assert.Equal(health == 3, Physics.GetIgnoreLayerCollision(15, 29));
        NoErrors();
    }

    [Fact]
    public void LanceGoesToAndFroAfterItsDelayWithItsSound()
    {
        Level("Level1_1");
        // A hand-built Lance moving 100 up over 1 s after a 0.5 s delay, with a sound clip.
        GameObject go = new GameObject("Lance");
        Lance lance = go.AddComponent<Lance>();
        lance.distance = new Vector3(0, 100, 0);
        lance.time = 1f;
        lance.delay = 0.5f;
        lance.sound = go.AddComponent<AudioSource>();
        lance.sound.clip = new AudioClip();
        // At the end of the delay it has not moved. Slightly more than the travel time later it is
        // at 100 with its sound playing, and one more second brings it back to 0.
        Host.Step(0.5f);
        Assert.Equal(0f, go.transform.position.y);
        Host.Step(1.02f);
        Assert.Equal(100f, go.transform.position.y, 0);
        Assert.True(lance.sound.isPlaying);
        Host.Step(1f);
        Assert.Equal(0f, go.transform.position.y, 0);
        NoErrors();
    }

    [Fact]
    public void BossShotsComeFromThePoolAtTheFireRateAndAreParkedAfterAHitOrTheirLife()
    {
        Level("Level2_4");
        // The tank's BulletManager is the pool this test draws from.
        BulletManager manager = GameObject.Find("TankBoss").GetComponent<BulletManager>();
        Host.Step(1f);
        Assert.True(manager.StartShoot(Vector3.zero, Vector3.right, Vector3.up * 1000));
        // A second shot right after the first is refused by the fire rate.
        Assert.False(manager.StartShoot(Vector3.zero, Vector3.right, Vector3.up * 1000));
        // The array is gathered once and searched again later, so later shots are expected to be
        // the same pooled objects.
        Bullet[] all = Object.FindObjectsOfType(typeof(Bullet)) as Bullet[];
        Bullet first = System.Array.Find(all, b => b.GetBulletAlive());
        // With no hit, after 1.3 s the shot's life has run out: it is no longer alive, is
        // kinematic and is parked at (-6000, -6000, 0).
        Host.Step(1.3f);
        Assert.False(first.GetBulletAlive());
        Assert.True(first.rigidbody.isKinematic);
        Assert.Equal(new Vector3(-6000, -6000, 0), first.transform.position);

        Assert.True(manager.StartShoot(Vector3.zero, Vector3.right, Vector3.up * 1000));
        Bullet second = System.Array.Find(all, b => b.GetBulletAlive());
        // Hitting the ground ends the second shot at once.
        Host.Collide(second.gameObject, GameObject.Find("Ground"));
        Assert.False(second.GetBulletAlive());
        Host.Step(1f);
        // One second later the rate allows another shot, and that bullet is active in the
        // hierarchy.
        Assert.True(manager.StartShoot(Vector3.one, Vector3.right, Vector3.up * 1000));
        Bullet third = System.Array.Find(all, b => b.GetBulletAlive());
        Assert.True(third.gameObject.activeInHierarchy);
        NoErrors();
    }

    /// <summary>
    /// The wall stays inactive while its collider, PlayerBrokenWall fields, placeholders and the
    /// optional part's Renderer are added, and is activated only at the end, so its own startup
    /// (which in Unity waits for activation) finds them already set.
    /// </summary>
    static PlayerBrokenWall Wall(Vector3 position)
    {
        GameObject go = new GameObject("Wall");
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        PlayerBrokenWall wall = go.AddComponent<PlayerBrokenWall>();
        // detectBoss lets the tank's shot break it.
        wall.detectBoss = true;
        Scenes.Placeholders(wall);
        wall.wallOptional.AddComponent<Renderer>();
        go.SetActive(true);
        return wall;
    }
}
