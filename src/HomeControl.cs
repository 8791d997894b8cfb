using UnityEngine;

/// <summary>
/// Touch-drag camera pan for the map; only the first touch is read.
/// </summary>
public class HomeControl : MonoBehaviour
{
    const float inertiaDuration = 0.5f;		// Duration in seconds.
    //	Drag and swipe.
    private	Vector2	startPosition;			// Position of your finger when touch begins.
    private	Vector2	lastPosition;			// Position of your finger in previous frame.
    private	int keyAction;					// 0 is not pressed, 1 is dragging, 2 is tap, 3 is swiped away.
	
	public	Vector2	scrollPosition;			// Position of camera.

    private float CamDefaultSize = 3.39f;

    // Use this for initialization
    void Start()
    {
        transform.position = new Vector3(0, 0, -10);
        camera.orthographicSize = CamDefaultSize;
    }
    int selected = -1;

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount == 0)
            return;

        Touch touch = Input.touches[0];

        // A new single touch ends any earlier action; begins during multi-touch are ignored.
        if (Input.touchCount == 1 && touch.phase == TouchPhase.Began)
        {
            keyAction = 0;
        }
        else if (touch.phase == TouchPhase.Canceled)
        {
            selected = -1;
            keyAction = 0;
        }
        else if (touch.phase == TouchPhase.Moved)
        {
            //	Drag and swipe.
            selected = -1;
             
            // Deltas add up across drags, so a new drag continues from where the last one stopped.
            scrollPosition.y +=  touch.deltaPosition.y;
            scrollPosition.x +=  touch.deltaPosition.x;

            keyAction = 1;
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            if (selected > -1)
            {
                Debug.Log("Player selected row " + selected);
                keyAction = 0;

            }
            else keyAction = 0;
        }
    }
    void FixedUpdate()
    {

        // The camera moves only while the last touch phase was a move.
        if (keyAction == 1)
        {
            MoveCamera(scrollPosition);
        }
    }

    void MoveCamera(Vector2 scroll)
    {
        // 760 screen px per world unit: a 380 px drag moves 0.5 units; z stays at -10.
        transform.position = new Vector3(scroll.x / 760, scroll.y / 760, -10);
        Debug.Log(Input.GetTouch(0).position.x / Screen.width);
    }
}
