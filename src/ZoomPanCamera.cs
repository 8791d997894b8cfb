/*
 * Lets the player pan and pinch-zoom a map under an orthographic camera by moving the map object,
 * the parent of this one, instead of the camera. One finger drags the map. Two moving fingers
 * change orthographicSize between MinZoom and MaxZoom, and setBoundsScale then recomputes the
 * clamp box fUPLEFT/fDOWNRIGHT. LoadLevelButton zooms in, slides the map to a chosen point and
 * opens Home's info panel; while that panel is open, one-finger touches go only to dismissButton.
 * moveTo and defaultPosition set movingTarget, and any touch then ends that mode.
 */
using UnityEngine;

public class ZoomPanCamera : MonoBehaviour {

    bool showMenuButton;
    
    public tk2dButton backButton;
    public AudioSource dissmisSound;
    public Camera selectedCamera;
    GameObject map;

    public float MaxZoom;
    private float MinZoom;
    public Vector3 fUPLEFT;
    public Vector3 fDOWNRIGHT;

    bool pinch;

    bool movingTarget;

    public Vector2 fLastPosition;

    public float orthoZoomSpeed = 0.5f;

    void Awake()
    {
        // With effects off, the back button loses its press sound and the dismiss sound is muted.
        if (!GameManager.Instance.isFXActive())
        {
            backButton.buttonDownSound = null;
            dissmisSound.volume = 0;
        }

        map = this.transform.parent.gameObject;

        // Works out to 80 × height / width. For example, 1920×1080 gives 45, so MinZoom is 15.
        MaxZoom = (20.0f / Screen.width * Screen.height) / 2 * 8;
        MinZoom = MaxZoom/3;
    }

    void setBoundsScale()
    {
        // orthographicSize is half the view height, and / 2 * 2 leaves it as is. These are the
        // half-height and half-width of the current view.
        float fCamHeight = selectedCamera.orthographicSize / 2 * 2;
        float fCamWidth = fCamHeight * selectedCamera.aspect;

        // Each limit is the half-extent at MaxZoom minus the current half-extent, so at MaxZoom
        // the map is pinned at the origin. For example, at 16:9 with MaxZoom 45 and size 15: x may
        // range ±(80 − 26.7) = ±53.3 and y ±30. Only x and y are used for clamping.
        fUPLEFT = new Vector3(0 - (((MaxZoom) * selectedCamera.aspect) - fCamWidth), MaxZoom - fCamHeight, 90);

        fDOWNRIGHT = new Vector3((MaxZoom * selectedCamera.aspect) - fCamWidth, 0 - MaxZoom + fCamHeight, 90);
    }

    void Update()
    {
        // While the info panel is open, panning and zooming are off.
        if (showMenuButton)
        {
            if (Input.touchCount == 1)
            {
                dismissButton(Input.GetTouch(0).position);
            }
            return;
        }

        if (movingTarget)
        {
            // stopMove clears movingTarget, so normal input resumes on the next frame.
            if (Input.touchCount >= 1)
                 stopMove();
        }
        else if (Input.touchCount == 1)
        {
            Touch oneFingerTouch = Input.GetTouch(0);

            // A zero fLastPosition is the reset that dismissButton sets, and the first frame of a
            // drag only records the start point. Here pinch means a one-finger drag is armed; a
            // two-finger zoom clears it, so lifting one finger after a zoom does not jump the map
            // until a new touch begins.
            if (oneFingerTouch.phase == TouchPhase.Began || fLastPosition == Vector2.zero)
            {
                // Uses the touch's previous-frame position, converted to world units, so the map
                // moves the same world distance as the finger.
                fLastPosition = selectedCamera.ScreenToWorldPoint(oneFingerTouch.position - oneFingerTouch.deltaPosition);
                pinch = true;
                return;
            }
            else if (pinch == false)
                return;
            Vector2 newPosition = selectedCamera.ScreenToWorldPoint(oneFingerTouch.position - oneFingerTouch.deltaPosition);

            Vector2 direction = (newPosition - fLastPosition);
            fLastPosition = newPosition;

            float fX = Mathf.Clamp(map.transform.position.x + direction.x, fUPLEFT.x, fDOWNRIGHT.x);
            // y grows upward, so DOWNRIGHT.y is the lower limit and UPLEFT.y the upper limit.
            float fY = Mathf.Clamp(map.transform.position.y + direction.y, fDOWNRIGHT.y, fUPLEFT.y);

            map.transform.position = new Vector3(fX, fY, 0);
        }
        else if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Zooms only on frames when both fingers have moved.
            if (touchZero.phase == TouchPhase.Moved && touchOne.phase == TouchPhase.Moved)
            {
                if (pinch) pinch = false;

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Positive when the fingers move closer, which raises orthographicSize and zooms
                // out. For example, going from 300 to 280 pixels apart at speed 0.5 adds 10.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                
                selectedCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
                selectedCamera.orthographicSize = Mathf.Clamp(selectedCamera.orthographicSize, MinZoom, MaxZoom);

                // The view size changed, so the bounds change too and the current map position is
                // clamped again.
                setBoundsScale();

                float fX = Mathf.Clamp(map.transform.position.x, fUPLEFT.x, fDOWNRIGHT.x);
                float fY = Mathf.Clamp(map.transform.position.y, fDOWNRIGHT.y, fUPLEFT.y);

                map.transform.position = new Vector3(fX, fY, 0);
            }
        }
    }
    
    public void LoadLevelButton(string level, Vector3 buttonPosition)
    {
        if (!showMenuButton)
        {
            backButton.enabled = false;
            // Zooms fully in and recomputes the bounds, then tweens the map over 0.4 s so
            // buttonPosition ends at the origin.
            selectedCamera.orthographicSize = MinZoom;
            setBoundsScale();
            iTween.MoveTo(map, new Vector3(map.transform.position.x - buttonPosition.x,
                                        map.transform.position.y - buttonPosition.y, 
                                        map.transform.position.z), 0.4f);
            showMenuButton = true;

            Home hm = Home.Instance;
            hm.showInfo(true, level, Vector2.zero);
        }
    }

    public void dismissButton(Vector2 position)
    {
        if (showMenuButton)
        {
            // The panel closes only when showInfo returns true for this touch; otherwise the menu
            // mode stays and the next touch is tested again.
            if((Home.Instance).showInfo(false, string.Empty, position))
            {
                dissmisSound.Play();

                backButton.enabled = true;
                showMenuButton = false;
                // Resets the drag start so the next one-finger touch begins a fresh drag.
                fLastPosition = Vector2.zero;
            }
        }
    }

    public void defaultPosition(Vector3 position)
    {
        // Jumps at once, with no tween, and takes z from the camera.
        map.transform.position = new Vector3(map.transform.position.x - position.x,
                                        map.transform.position.y - position.y, 
				                        this.selectedCamera.gameObject.transform.position.z);
        movingTarget = true;
    }
    
    public void moveTo(Vector3 target)
    {
        selectedCamera.orthographicSize = MinZoom;
        // Tweens the map over 3 s so target ends at the origin. Bounds are recomputed because the
        // size was just set to MinZoom.
        iTween.MoveTo(map, new Vector3(map.transform.position.x - target.x,
                                        map.transform.position.y - target.y,
                                        0), 3);
        movingTarget = true;
        setBoundsScale();
    }

    public void stopMove()
    {        
        CancelInvoke();
        movingTarget = false;
    }
}
