using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the Player object: where the level, the HUD, the enemies and the bosses reach the player.
/// The player is made once and kept across scenes (the map switches it off); each level start
/// brings him back at PlayerController.spawnPoint.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance = null;

    /// <summary>
    /// Found through PlayerController.Instance, which still holds the player while the map has him
    /// switched off; added to the player when he has none.
    /// </summary>
    public static PlayerManager Instance
    {
        get
        {
            if (instance == null)
            {
                PlayerController player = PlayerController.Instance;
                if (player)
                {
                    instance = player.GetComponent<PlayerManager>();
                    if (instance == null)
                    {
                        instance = player.gameObject.AddComponent<PlayerManager>();
                    }
                }
            }
            return instance;
        }
    }

    void OnApplicationQuit()
    {
        instance = null;
    }

    // The player's layer: enemies, bosses and walls meet him on it.
    const int playerLayer = 29;

    private PlayerController player;
    private Movement movement;
    private SoundsManager soundsManager;
    private AnimationManager animationManager;
    private bool hidden;
    private bool frozen;
    private bool savedCanMove;
    private List<Renderer> hiddenRenderers = new List<Renderer>();

    /// <summary>
    /// At each level start (HUD passes false; the checkpoint restart goes through changePosition):
    /// the player appears at his spawn point, alive, with the camera on him, drops and then plays.
    /// </summary>
    public void preparePlayer(bool state)
    {
        init();
        gameObject.SetActive(true);
        frozen = false;
        stopHit();
        showPlayer();
        changePosition(player.spawnPoint);
    }

    /// <summary>
    /// Game over: the player dies where he is (a boss's catch as well) and is hidden once the
    /// death has played.
    /// </summary>
    public void hidePlayer()
    {
        init();
        die();
        stopInput();
        Invoke("hideDelegate", 1f);
    }

    void hideDelegate()
    {
        setVisible(false);
        player.davidController.enabled = false;
    }

    /// <summary>
    /// The player leaves the level without dying (after the finish, on a restart): he stops and
    /// is hidden until the next level start.
    /// </summary>
    public void hidePlayer2()
    {
        init();
        CancelInvoke();
        iTween.Stop(gameObject);
        movement.unenabled();
        stopInput();
        player.enabled = false;
        player.davidController.enabled = false;
        setVisible(false);
    }

    /// <summary>
    /// The player is back and alive (checkpoint restart, game-over board closed): shown, on his
    /// layer, with sound, input and the camera on him.
    /// </summary>
    public void showPlayer()
    {
        init();
        CancelInvoke("hideDelegate");
        iTween.Stop(gameObject);
        player.isDeath = false;
        player.gameObject.layer = playerLayer;
        if (player.feetCollider)
        {
            player.feetCollider.gameObject.layer = playerLayer;
        }
        player.enabled = true;
        player.davidController.enabled = true;
        setVisible(true);
        if (soundsManager)
        {
            soundsManager.setVolume(1);
        }
        // Swipes again if the run ended in a flight.
        if (player.controller is AccelerometerController)
        {
            player.changeController(inputController.SwipeController);
        }
        player.controller.enabled = true;
        if (HUD.instance)
        {
            HUD.instance.preparePlayer();
        }
    }

    /// <summary>
    /// false freezes the player (pause, level board): input off. true lets him go on as he was
    /// (continue), or free (a lesson's hint closed).
    /// </summary>
    public void stopPlayer(bool state)
    {
        init();
        if (!state)
        {
            if (!frozen)
            {
                frozen = true;
                savedCanMove = player.canMove;
            }
            player.canMove = false;
            player.controller.enabled = false;
        }
        else
        {
            player.canMove = frozen ? savedCanMove : !player.isDeath;
            frozen = false;
            if (!player.isDeath && !hidden)
            {
                player.controller.enabled = true;
            }
        }
    }

    /// <summary>
    /// Input moves the player again.
    /// </summary>
    public void canMove()
    {
        init();
        frozen = false;
        player.canMove = true;
        player.controller.enabled = true;
    }

    /// <summary>
    /// A hit in progress ends: no knockback, no run after its clip, enemies meet the player again.
    /// </summary>
    public void stopHit()
    {
        init();
        PlayerDamage playerDamage = GetComponent<PlayerDamage>();
        if (playerDamage)
        {
            playerDamage.CancelInvoke();
            playerDamage.enabled = false;
        }
        player.davidAnimation.AnimationCompleted = null;
        player.effectAnimation.AnimationCompleted = null;
        Physics.IgnoreLayerCollision(playerLayer, 20, false);
        Physics.IgnoreLayerCollision(playerLayer, 27, false);
        Physics.IgnoreLayerCollision(playerLayer, 30, false);
    }

    /// <summary>
    /// The player stands at position: put there and dropped to the ground, as at a level start
    /// (or in the car, on a level that starts driving).
    /// </summary>
    public void changePosition(Vector3 position)
    {
        init();
        iTween.Stop(gameObject);
        player.transform.parent = null;
        player.davidController.enabled = false;
        player.transform.position = new Vector3(position.x, position.y, 0);
        player.transform.eulerAngles = Vector3.zero;
        player.davidController.enabled = true;
        if (player.isDriving)
        {
            movement.resetMovements();
            movement.drive();
            player.canMove = true;
        }
        else
        {
            // Input comes back when the drop lands (PlayerJumping).
            player.canMove = false;
            movement.spawnJump();
        }
    }

    /// <summary>
    /// One hit (enemy, car crash): a heart goes. At the last one the run ends and the player dies;
    /// in a flight the flight goes on, in the car the car drives on; else the hit knocks him back.
    /// </summary>
    public void DamageRecive()
    {
        init();
        if (player.isDeath || hidden)
        {
            return;
        }
        if (!GameManager.Instance.damage())
        {
            die();
            return;
        }
        PlayerFly playerFly = GetComponent<PlayerFly>();
        if (playerFly && playerFly.enabled)
        {
            movement.hitAir();
        }
        else if (player.isDriving)
        {
            soundsManager.hitDamage();
            player.effectAnimation.Play(animationManager.sparkAnimation);
        }
        else
        {
            movement.hit();
        }
    }

    /// <summary>
    /// A boss caught the player: the run ends, as with the other bosses.
    /// </summary>
    public void DamageBoss()
    {
        init();
        if (player.isDeath)
        {
            return;
        }
        GameManager.Instance.GameOver();
    }

    /// <summary>
    /// The "FlipCamera" message (CameraType, or 0 right and 1 left): the game camera looks ahead
    /// to that side.
    /// </summary>
    public void FlipCamera(CameraType side)
    {
        GameObject gameCamera = GameObject.Find("CamaraJuego");
        if (gameCamera)
        {
            CameraScrolling cameraScrolling = gameCamera.GetComponent<CameraScrolling>();
            if (cameraScrolling)
            {
                cameraScrolling.FlipCamera(side);
            }
        }
    }

    void die()
    {
        if (player.isDeath)
        {
            return;
        }
        player.davidAnimation.AnimationCompleted = null;
        movement.die();
        // In the car, die only sinks the car: the player is dead all the same.
        player.isDeath = true;
        player.canMove = false;
    }

    void stopInput()
    {
        player.canMove = false;
        player.controller.enabled = false;
        if (soundsManager)
        {
            soundsManager.idle();
        }
    }

    /// <summary>
    /// Hides the player's renderers (sprite, effect, shadow, car) and shows again the ones it hid.
    /// </summary>
    void setVisible(bool visible)
    {
        hidden = !visible;
        if (visible)
        {
            foreach (Renderer r in hiddenRenderers)
            {
                if (r)
                {
                    r.enabled = true;
                }
            }
            hiddenRenderers.Clear();
        }
        else
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                if (r.enabled)
                {
                    r.enabled = false;
                    hiddenRenderers.Add(r);
                }
            }
        }
    }

    void init()
    {
        if (player == null)
        {
            player = GetComponent<PlayerController>();
        }
        if (movement == null)
        {
            movement = GetComponent<Movement>();
        }
        if (soundsManager == null)
        {
            soundsManager = GetComponent<SoundsManager>();
        }
        if (animationManager == null)
        {
            animationManager = GetComponent<AnimationManager>();
        }
    }
}
