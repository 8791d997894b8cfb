using UnityEngine;

/// <summary>
/// Tilt input, the player's controller during a flight (PlayerFly): it flies the player forward
/// the way he faces, up or down as the device is tilted (Input.acceleration.y), and pulled down by
/// gravity from gravityTime on.
/// </summary>
public class AccelerometerController : IInputController
{
    public static AccelerometerController instance = null;

    /// <summary>
    /// The one on the object tagged "Player", added to it when it has none.
    /// </summary>
    public static AccelerometerController Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
                instance = playerObject.GetComponent<AccelerometerController>();
                if (instance == null)
                {
                    instance = playerObject.AddComponent<AccelerometerController>();
                }
            }
            return instance;
        }
    }

    void OnApplicationQuit()
    {
        instance = null;
    }

    // A change of tilt larger than this, on x or y, ends the tilt lesson.
    public float tiltThreshold = 0.2f;

    private PlayerController player;
    private float velocity;
    private float gravity;
    private float gravityTime;
    private float startTime;
    private float fallSpeed;
    private bool checkTutorial;
    private Vector3 tutorialTilt;

    /// <summary>
    /// Sets up a flight, before PlayerFly makes this the player's controller. velocity is the
    /// forward speed as a share of the player's run speed (its sign is not used: side gives the
    /// way, true for right); gravity pulls down from gravityTime seconds on.
    /// </summary>
    public void changeVelocity(float velocity, float gravity, bool side, float gravityTime)
    {
        this.velocity = Mathf.Abs(velocity);
        this.gravity = gravity;
        this.gravityTime = gravityTime;
        startTime = Time.time;
        fallSpeed = 0;
        getPlayer().transform.eulerAngles = new Vector3(0, side ? 0 : 180, 0);
    }

    /// <summary>
    /// Lesson 8: the lesson ends once the device is tilted from the way it was held when the
    /// lesson began. Every input of the lesson comes here; only the first one starts the watch.
    /// </summary>
    public override void tutorial()
    {
        if (checkTutorial)
        {
            return;
        }
        checkTutorial = true;
        tutorialTilt = Input.acceleration;
        // Update watches the tilt, also outside a flight.
        enabled = true;
    }

    void Update()
    {
        PlayerController p = getPlayer();
        if (checkTutorial)
        {
            checkTilt(p);
        }
        // Only while this is the player's controller, that is during a flight.
        if (p.controller == this && !p.isDeath)
        {
            fly(p);
        }
    }

    void checkTilt(PlayerController p)
    {
        Vector3 change = Input.acceleration - tutorialTilt;
        if (Mathf.Abs(change.x) > tiltThreshold || Mathf.Abs(change.y) > tiltThreshold)
        {
            checkTutorial = false;
            if (p.controller != this)
            {
                enabled = false;
            }
            p.stopTutorial();
        }
    }

    void fly(PlayerController p)
    {
        // Forward the way the player faces: a hand trigger on the way turns him.
        float forward = p.transform.eulerAngles.y != 0 ? -1f : 1f;
        float steer = Mathf.Clamp(Input.acceleration.y, -1f, 1f);
        Vector3 motion = new Vector3(forward * velocity * p.speed, steer * p.speed, 0);
        if (Time.time - startTime >= gravityTime)
        {
            fallSpeed += gravity * Time.deltaTime;
            motion.y -= fallSpeed;
        }
        p.davidController.Move(motion * Time.deltaTime);

        if (p.transform.position.z != 0)
        {
            p.transform.position = new Vector3(p.transform.position.x, p.transform.position.y, 0);
        }
    }

    PlayerController getPlayer()
    {
        if (player == null)
        {
            player = GetComponent<PlayerController>();
        }
        return player;
    }
}
