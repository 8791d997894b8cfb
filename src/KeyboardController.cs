/*
 * Turns arrow-key and Space presses into a SwipeDirection and passes it to the PlayerController on
 * the same GameObject. Instance creates the component on the "Player"-tagged object the first time
 * it is read.
 */
using UnityEngine;

public class KeyboardController : IInputController
{
    private PlayerController player;
    private SwipeDirection direction;

    public static KeyboardController instance = null;
    /// <summary>
    /// On first access this adds a new component to the tagged object and caches it, so later reads
    /// return that same component.
    /// </summary>
    public static KeyboardController Instance
    {
        get
        {
            if (KeyboardController.instance == null)
            {

                GameObject playerGO = GameObject.FindGameObjectWithTag("Player");

                KeyboardController.instance = playerGO.AddComponent<KeyboardController>();

            }
            return KeyboardController.instance;
        }
    }
    void OnApplicationQuit()
    {
        // Clearing the static lets a later Instance read create a new component instead of
        // returning this one.
        KeyboardController.instance = null;
    }

    void Start()
    {
        direction = SwipeDirection.Right;
        player = GetComponent<PlayerController>();
    }

    public override void tutorial(){
        Debug.Log ("Tuto Keyboard");
    }

    // Update is called once per frame
    void Update()
    {
        // The checks are independent, so if several keys go down in one frame, changeDirection
        // runs once per key and the last one checked wins.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            direction = SwipeDirection.Up;
            updateDirection();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            direction = SwipeDirection.Down;
            updateDirection();
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            direction = SwipeDirection.Left;
            updateDirection();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            direction = SwipeDirection.Right;
            updateDirection();
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space sends None rather than a direction.
            direction = SwipeDirection.None;
            updateDirection();
        }
    }

    void updateDirection()
    {
        player.changeDirection(direction);
    }
}
