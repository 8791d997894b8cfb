/*
 * Checks the Chunk, Sloth and Crow enemies on Level1_1 through the host's frame loop. Spawn
 * creates an enemy with Scenes.Enemy, lets one frame pass, then brings it in with
 * EnemyManager.setEnemyPosition at the last index of EnemyManager.Instance.enemies. State is read
 * from the enemy's newEnemy behaviour (enemyState, direction), its animators' clip names, its
 * layer and the level's health. Helpers step frame by frame until a condition holds, build walls
 * on chosen layers and fire from the player's own BulletManager. The first Spawn loads the level
 * into the shared player field unless the test has loaded it itself.
 */
using System;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    // The player stands at (0, 60) on Level1_1's ground; his controller's box spans x -30..30.
    GameObject player;

    /// <summary>
    /// The name joins the kind and the enemy count taken before creation, so names stay distinct.
    /// The index is the count after creation minus one: on an empty list a Chunk becomes Chunk0 and
    /// is placed with index 0.
    /// </summary>
    EnemyController Spawn(Enemies kind, Vector3 at, bool dark = false)
    {
        if (player == null)
        {
            player = Level("Level1_1");
        }
        EnemyController enemy = Scenes.Enemy(kind + "" + EnemyManager.Instance.enemies.Length, kind, at, dark);
        // One frame first; after it a new enemy is inactive, and setEnemyPosition is what brings
        // it in.
        Host.Frame();
        EnemyManager.Instance.setEnemyPosition(at, EnemyManager.Instance.enemies.Length - 1);
        return enemy;
    }

    static string Clip(tk2dSpriteAnimator animator)
    {
        // Null when the animator has not played any clip yet.
        return animator.CurrentClip == null ? null : animator.CurrentClip.name;
    }

    static void StepUntil(Func<bool> done, float seconds = 10f)
    {
        // Runs up to seconds / 0.02 frames, 500 with the 10 s default, stopping early once done
        // holds. It then asserts done, so a test fails if the condition never arrives.
        for (int i = 0; i < seconds / 0.02f && !done(); i++)
        {
            Host.Frame();
        }
        Assert.True(done());
    }

    static GameObject Wall(int layer, Vector3 at)
    {
        // A 50 by 500 by 100 box on the given layer; tests collide with it directly, so its
        // position matters only as a record.
        GameObject wall = new GameObject("Wall");
        wall.layer = layer;
        wall.transform.position = at;
        wall.AddComponent<BoxCollider>().size = new Vector3(50, 500, 100);
        return wall;
    }

    // A shot from the player's pool meets the enemy.
    GameObject Shoot(EnemyController enemy)
    {
        // With nextShot set to -10, StartShoot is expected to succeed even just after another
        // shot. The live bullet is then collided with the enemy directly, wherever it is.
        BulletManager bullets = player.GetComponent<BulletManager>();
        bullets.nextShot = -10;
        Assert.True(bullets.StartShoot(enemy.transform.position, Vector3.right, Vector3.zero));
        GameObject bullet = Array.Find((Bullet[])GameObject.FindObjectsOfType(typeof(Bullet)), b => b.GetBulletAlive()).gameObject;
        Host.Collide(bullet, enemy.gameObject);
        return bullet;
    }

    static int Health()
    {
        return GameManager.Instance.level.health;
    }

    [Theory]
    [InlineData(Enemies.Chunk, typeof(ChunkEnemy), false)]
    [InlineData(Enemies.Sloth, typeof(SlothEnemy), true)]
    [InlineData(Enemies.Crow, typeof(CrowEnemy), true)]
    public void CreationGivesTheBehaviourOfItsKindAndStartsSwitchedOff(Enemies kind, Type behaviour, bool dark)
    {
        // The dark flag must tint the sprite black. The behaviour must be the only Enemy
        // component, on the same object, and one frame later the object is switched off until
        // spawned.
        Level("Level1_1");
        EnemyController enemy = Scenes.Enemy("Enemy", kind, new Vector3(500, 60, 0), dark);

        Assert.IsType(behaviour, enemy.newEnemy);
        Assert.Same(enemy.gameObject, enemy.newEnemy.gameObject);
        Assert.Single(enemy.GetComponents<Enemy>());
        Assert.Equal(dark, enemy.enemyAnimationSprite.color == Color.black);
        Host.Frame();
        Assert.False(enemy.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void SpawnBringsTheEnemyOfThatIndexInAndParkingSendsItOff()
    {
        EnemyController chunk = Spawn(Enemies.Chunk, new Vector3(-2000, 60, 0));
        // The crow is made by hand and takes index 1, so the setEnemyPosition call with index 1
        // below must move only the crow.
        EnemyController crow = Scenes.Enemy("Crow", Enemies.Crow, new Vector3(0, 0, 0));
        Host.Frame();

        EnemyManager.Instance.setEnemyPosition(new Vector3(900, 300, 0), 1);
        Host.Frame();
        Assert.True(crow.gameObject.activeSelf);
        Assert.Equal("fly", Clip(crow.enemyAnimation));
        // Within one frame the crow is flying right of 900 at height 300.
        Assert.True(crow.transform.position.x > 900 && crow.transform.position.y == 300);
        Assert.True(chunk.gameObject.activeSelf);
        Assert.Equal("walk", Clip(chunk.enemyAnimation));

        // restartEnemy(0) parks the chunk at (-4000, -4000, 0) and deactivates it, leaving the
        // crow untouched.
        EnemyManager.Instance.restartEnemy(0);
        Assert.Equal(new Vector3(-4000, -4000, 0), chunk.transform.position);
        Assert.False(chunk.gameObject.activeSelf);
        Assert.True(crow.gameObject.activeSelf);
        NoErrors();
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(1)]
    public void CodesOutOfRangeAreIgnored(int code)
    {
        // With one enemy listed, -1 and 1 are both out of range; neither call may move or switch
        // off the chunk.
        EnemyController chunk = Spawn(Enemies.Chunk, new Vector3(-2000, 60, 0));
        Vector3 at = chunk.transform.position;
        EnemyManager.Instance.setEnemyPosition(new Vector3(500, 60, 0), code);
        EnemyManager.Instance.restartEnemy(code);
        Assert.Equal(at, chunk.transform.position);
        Assert.True(chunk.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void ChunkSeesThePlayerGetsReadyRunsAtHimAttacksAndWalksAgain()
    {
        // At -400 and facing right the chunk sees the player at 0. One frame later it is Alert
        // playing ready, and it stays still for 0.2 s.
        EnemyController chunk = Spawn(Enemies.Chunk, new Vector3(-400, 60, 0));
        ChunkEnemy behaviour = (ChunkEnemy)chunk.newEnemy;
        Host.Frame();
        Assert.Equal(EnemyState.Alert, behaviour.enemyState);
        Assert.Equal("ready", Clip(chunk.enemyAnimation));
        float x = chunk.transform.position.x;
        Host.Step(0.2f);
        Assert.Equal(x, chunk.transform.position.x);

        StepUntil(() => Clip(chunk.enemyAnimation) == "run");
        x = chunk.transform.position.x;
        Host.Frame();
        // While running it covers twice its speed per 0.02 s frame.
        Assert.Equal(x + chunk.speed * 2 * 0.02f, chunk.transform.position.x, 3);

        StepUntil(() => behaviour.enemyState == EnemyState.Attack);
        Assert.Equal("attack", Clip(chunk.enemyAnimation));
        // It attacks no further than 100 left of the player's box edge at -30, with 10 of slack,
        // so x must exceed -140.
        Assert.True(chunk.transform.position.x > -30 - 100 - 10);
        // After the attack the hit animator plays hitfloor, then the chunk is back to Normal and
        // walking.
        StepUntil(() => Clip(chunk.effectAnimationHit) == "hitfloor");
        StepUntil(() => behaviour.enemyState == EnemyState.Normal);
        Assert.Equal("walk", Clip(chunk.enemyAnimation));
        NoErrors();
    }

    [Fact]
    public void ChunkLosesThePlayerAndWalksAgain()
    {
        EnemyController chunk = Spawn(Enemies.Chunk, new Vector3(-500, 60, 0));
        ChunkEnemy behaviour = (ChunkEnemy)chunk.newEnemy;
        StepUntil(() => Clip(chunk.enemyAnimation) == "run");

        // He jumps out of its sight.
        player.transform.position = new Vector3(0, 600, 0);
        // One frame after the player leaves its sight it is Normal again, walking, on layer 20.
        Host.Frame();
        Assert.Equal(EnemyState.Normal, behaviour.enemyState);
        Assert.Equal("walk", Clip(chunk.enemyAnimation));
        Assert.Equal(20, chunk.gameObject.layer);
        NoErrors();
    }

    [Theory]
    [InlineData(Enemies.Chunk)]
    [InlineData(Enemies.Sloth)]
    public void WalkerDoesNotSeeThePlayerBehindOrBeyondItsRange(Enemies kind)
    {
        // The chunk faces right, the sloth left after its spawn.
        float side = kind == Enemies.Chunk ? 1 : -1;
        // The player at 0 is behind it: the chunk at 100 faces right and the sloth at -100 faces
        // left, so each stays Normal for half a second.
        EnemyController enemy = Spawn(kind, new Vector3(side * 100, 60, 0));
        Host.Step(0.5f);
        Assert.Equal(EnemyState.Normal, enemy.newEnemy.enemyState);

        // The second one is 700 away on the side it faces, beyond its sight.
        EnemyController far = Spawn(kind, new Vector3(-side * 700, 60, 0));
        Host.Frame();
        Assert.Equal(EnemyState.Normal, far.newEnemy.enemyState);
        NoErrors();
    }

    [Theory]
    [InlineData(31, true)]
    [InlineData(2, true)]
    [InlineData(0, false)]
    public void ChunkTurnsAtItsWallsButNotOnTheGround(int layer, bool turns)
    {
        EnemyController chunk = Spawn(Enemies.Chunk, new Vector3(-3000, 60, 0));
        Enemy behaviour = chunk.newEnemy;
        // The wall is 50 right of the chunk, which faces right. Layers 31 and 2 turn it left and
        // it moves left within a frame; layer 0 turns nothing.
        GameObject wall = Wall(layer, new Vector3(-2950, 60, 0));
        Host.Collide(chunk.gameObject, wall);
        float x = chunk.transform.position.x;
        Host.Frame();

        Assert.Equal(turns ? Vector3.left : Vector3.right, behaviour.direction);
        Assert.Equal(turns, chunk.transform.position.x < x);
        if (turns)
        {
            // One turn a contact: a second touch within 1 s is let be, after it the wall turns it again.
            Host.Collide(chunk.gameObject, wall);
            Assert.Equal(Vector3.left, behaviour.direction);
            Host.Step(1f);
            Host.Collide(chunk.gameObject, wall);
            Assert.Equal(Vector3.right, behaviour.direction);
        }
        NoErrors();
    }

    [Fact]
    public void SlothWalksSeesThePlayerGetsReadyAndAttacksWhenHeIsNear()
    {
        EnemyController sloth = Spawn(Enemies.Sloth, new Vector3(-1000, 60, 0));
        Enemy behaviour = sloth.newEnemy;
        // Spawned it faces left: it walks away from the player, then a wall turns it round.
        float x = sloth.transform.position.x;
        Host.Frame();
        Assert.True(sloth.transform.position.x < x);
        Assert.Equal("walk", Clip(sloth.enemyAnimation));
        // A layer 31 wall on its left turns it toward the player.
        Host.Collide(sloth.gameObject, Wall(31, new Vector3(-1050, 60, 0)));

        // Having seen him it stands in Alert playing ready for at least a second.
        StepUntil(() => behaviour.enemyState == EnemyState.Alert);
        Assert.Equal("ready", Clip(sloth.enemyAnimation));
        x = sloth.transform.position.x;
        Host.Step(1f);
        Assert.Equal(x, sloth.transform.position.x);
        Assert.Equal(EnemyState.Alert, behaviour.enemyState);

        // He comes near.
        player.transform.position = new Vector3(x + 200, 60, 0);
        // At 200 away it attacks at once, with soundVoiceHit as its voice clip, and after the
        // attack its effect animator shows bigsmoke.
        Host.Frame();
        Assert.Equal(EnemyState.Attack, behaviour.enemyState);
        Assert.Equal("attack", Clip(sloth.enemyAnimation));
        Assert.Equal(sloth.soundVoiceHit, sloth.enemyVoice.clip);
        StepUntil(() => behaviour.enemyState != EnemyState.Attack);
        Assert.Equal("bigsmoke", Clip(sloth.effectAnimation));
        NoErrors();
    }

    [Fact]
    public void SlothWithoutASoundSourceDiesAtAnEnemyWallAndComesBack()
    {
        EnemyController sloth = Spawn(Enemies.Sloth, new Vector3(-1000, 60, 0));
        // enemySounds is cleared so the wall death below must work without it.
        sloth.enemySounds = null;
        // A layer 19 wall kills it: Dead on layer 1, and Normal again after 3.1 s.
        Host.Collide(sloth.gameObject, Wall(19, new Vector3(-1050, 60, 0)));
        Assert.Equal(EnemyState.Dead, sloth.newEnemy.enemyState);
        Assert.Equal(1, sloth.gameObject.layer);
        Host.Step(3.1f);
        Assert.Equal(EnemyState.Normal, sloth.newEnemy.enemyState);
        NoErrors();
    }

    [Theory]
    [InlineData("left", true)]
    [InlineData("right", false)]
    public void SlothTurnsRoundWhenTouchedFromBehind(string facing, bool turns)
    {
        // It faces left, away from the player on its right.
        EnemyController sloth = Spawn(Enemies.Sloth, new Vector3(-100, 60, 0));
        // Only after a left swipe does the player's touch turn the sloth to face right; after a
        // right swipe it keeps facing left.
        Swipe(facing);
        Host.Collide(player, sloth.gameObject);
        Assert.Equal(turns ? Vector3.right : Vector3.left, sloth.newEnemy.direction);
        NoErrors();
    }

    [Fact]
    public void CrowFliesTurnsAfterItsTimeAndAtObstacles()
    {
        // Brought in after the game has run longer than its time (20 s), it flies its time first.
        player = Level("Level1_1");
        // The crow is spawned only after 20 s of play have passed.
        Host.Step(20f);
        EnemyController crow = Spawn(Enemies.Crow, new Vector3(2000, 400, 0));
        Enemy behaviour = crow.newEnemy;
        float x = crow.transform.position.x;
        // For 19.5 s it flies right at speed, turning by 20.1 s. It then flies left the same way,
        // always at height 400.
        Host.Step(19.5f);
        Assert.Equal(Vector3.right, behaviour.direction);
        Assert.Equal(x + crow.speed * 19.5f, crow.transform.position.x, 0);
        Host.Step(0.6f);
        Assert.Equal(Vector3.left, behaviour.direction);
        x = crow.transform.position.x;
        Host.Step(19.5f);
        Assert.Equal(Vector3.left, behaviour.direction);
        Assert.Equal(x - crow.speed * 19.5f, crow.transform.position.x, 0);
        Assert.Equal(400, crow.transform.position.y);
        Host.Step(0.6f);
        Assert.Equal(Vector3.right, behaviour.direction);

        // A layer 31 wall 40 ahead turns it left at once.
        Host.Collide(crow.gameObject, Wall(31, crow.transform.position + Vector3.right * 40));
        Assert.Equal(Vector3.left, behaviour.direction);
        // An obstacle starts its time again.
        Host.Step(19.5f);
        Assert.Equal(Vector3.left, behaviour.direction);
        NoErrors();
    }

    [Theory]
    [InlineData(Enemies.Chunk)]
    [InlineData(Enemies.Sloth)]
    [InlineData(Enemies.Crow)]
    public void ContactWithThePlayerCostsAHeart(Enemies kind)
    {
        // Contact is delivered directly, so distance does not matter. The chunk hurts through
        // Collide, the sloth and crow through Trigger, and each hit costs one heart and plays die
        // on the player.
        EnemyController enemy = Spawn(kind, new Vector3(kind == Enemies.Crow ? 60 : -2000, 60, 0));
        int before = Health();
        if (kind == Enemies.Chunk)
        {
            Host.Collide(enemy.gameObject, player);
        }
        else
        {
            Host.Trigger(enemy.gameObject, player);
        }
        Assert.Equal(before - 1, Health());
        Assert.Equal("die", Clip(player.GetComponent<tk2dSpriteAnimator>()));
        NoErrors();
    }

    [Fact]
    public void CrowPassesThroughThePlayerForOneAndAHalfSecondsAfterAHit()
    {
        EnemyController crow = Spawn(Enemies.Crow, new Vector3(60, 60, 0));
        // After the hit the crow sits on layer 1, and a second contact 1 s later costs nothing. By
        // 1.6 s it is back on layer 20.
        Host.Trigger(crow.gameObject, player);
        int after = Health();
        Assert.Equal(1, crow.gameObject.layer);
        Host.Step(1f);
        Host.Trigger(crow.gameObject, player);
        Assert.Equal(after, Health());
        Host.Step(0.6f);
        Assert.Equal(20, crow.gameObject.layer);
        NoErrors();
    }

    [Theory]
    [InlineData(Enemies.Chunk)]
    [InlineData(Enemies.Sloth)]
    [InlineData(Enemies.Crow)]
    public void DeadEnemyDoesNotHurt(Enemies kind)
    {
        EnemyController enemy = Spawn(kind, new Vector3(-2000, 400, 0));
        if (kind == Enemies.Crow)
        {
            // Shot just after it hit him: its pass-through ends while it falls.
            Host.Trigger(enemy.gameObject, player);
            Host.Step(1f);
        }
        // The shot kills it, and 2.5 s later it is still off layer 20. Neither a collision nor a
        // trigger with the player costs health.
        Shoot(enemy);
        Host.Step(2.5f);
        Assert.NotEqual(20, enemy.gameObject.layer);
        int before = Health();
        Host.Collide(enemy.gameObject, player);
        Host.Trigger(enemy.gameObject, player);
        Assert.Equal(before, Health());
        NoErrors();
    }

    [Fact]
    public void ChunkGettingReadyDoesNotHurt()
    {
        // At -300 the chunk plays ready after a frame, and touching it then costs nothing.
        EnemyController chunk = Spawn(Enemies.Chunk, new Vector3(-300, 60, 0));
        Host.Frame();
        Assert.Equal("ready", Clip(chunk.enemyAnimation));
        int before = Health();
        Host.Collide(chunk.gameObject, player);
        Assert.Equal(before, Health());
        NoErrors();
    }

    [Theory]
    [InlineData(Enemies.Chunk, "death", "hitfloor", 1, 30f, "walk")]
    [InlineData(Enemies.Sloth, "death", "hitfloor", 1, 3f, "walk")]
    [InlineData(Enemies.Crow, "hit", "hit", 2, 30f, "fly")]
    public void PlayersBulletKillsAndTheEnemyComesBackAfterItsDeathTime(Enemies kind, string clip, string effect, int layer, float back, string alive)
    {
        Vector3 at = new Vector3(-2000, kind == Enemies.Crow ? 400 : 60, 0);
        EnemyController enemy = Spawn(kind, at);
        Host.Frame();
        // The facing is saved to check that revival keeps it.
        Vector3 facing = enemy.newEnemy.direction;
        GameObject bullet = Shoot(enemy);

        Assert.Equal(EnemyState.Dead, enemy.newEnemy.enemyState);
        Assert.Equal(clip, Clip(enemy.enemyAnimation));
        Assert.Equal(effect, Clip(enemy.effectAnimationHit));
        Assert.Equal(layer, enemy.gameObject.layer);
        Assert.False(bullet.GetComponent<Bullet>().GetBulletAlive());
        if (kind != Enemies.Crow)
        {
            // Chunk and sloth voice soundVoiceDie on death; the crow row skips this.
            Assert.Equal(enemy.soundVoiceDie, enemy.enemyVoice.clip);
            Assert.True(enemy.enemyVoice.isPlaying);
        }
        float x = enemy.transform.position.x;
        // Just before its death time the enemy is still Dead. The crow has switched to death and
        // fallen below its start height, while the others have not moved.
        Host.Step(back - 0.1f);
        Assert.Equal(EnemyState.Dead, enemy.newEnemy.enemyState);
        if (kind == Enemies.Crow)
        {
            Assert.Equal("death", Clip(enemy.enemyAnimation));
            Assert.True(enemy.transform.position.y < at.y);
        }
        else
        {
            Assert.Equal(x, enemy.transform.position.x);
        }
        // 0.2 s later it is Normal, plays its live clip, is back on layer 20 and faces as before.
        Host.Step(0.2f);
        Assert.Equal(EnemyState.Normal, enemy.newEnemy.enemyState);
        Assert.Equal(alive, Clip(enemy.enemyAnimation));
        Assert.Equal(20, enemy.gameObject.layer);
        Assert.Equal(facing, enemy.newEnemy.direction);
        NoErrors();
    }
}
