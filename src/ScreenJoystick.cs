using UnityEngine;
using System.Diagnostics;

/// <summary>
/// Class that manages the basic functionality of an on-screen touchpad.
/// </summary>
public class ScreenJoystick : MonoBehaviour
{
    /// <summary>
    /// Left uses the leftmost 45% of the screen width and Right the rightmost 45%, so the middle
    /// 10% belongs to neither joystick.
    /// </summary>
    public enum ScreenSide
    {
        Left,
        Right,
    }

    [Tooltip("The side of the screen on which touches are registered for this joystick")]
    public ScreenSide screenSide;

    //The area on the screen in which touches are registered
    protected Rect touchZone;
    /// <summary>
    /// This is static, so every joystick in the game shares one canvas, and only the first Awake
    /// creates it.
    /// </summary>
    protected static GameObject touchpadCanvas;
    //Images
    protected UnityEngine.UI.Image baseGfx;
    protected UnityEngine.UI.Image stickGfx;

    /// <summary>
    /// This stays false until UpdateTouchzone runs, and ShowJoystick draws nothing before then,
    /// although touches are still tracked and output is still produced.
    /// </summary>
    public bool isSetup;

    protected const float c_fadeOutDuration = 0.5f; //Seconds

    [HideInInspector]
    public Vector2 output = Vector2.zero; //The joystick's output value

    /// <summary>
    /// -1 means no finger is tracked. Any non-negative value is the Unity fingerId that owns this
    /// stick.
    /// </summary>
    protected int currentFingerId = -1;

    /// <summary>
    /// The array holds width at index 0 and height at index 1. For example, at 1000x600 the Right
    /// zone starts at x=550 and is 450 wide.
    /// </summary>
    public void UpdateTouchzone(int[] resolution)
    {
        if (screenSide == ScreenSide.Left)
        {
            touchZone = new Rect(0f, 0f, resolution[0] * 0.45f, resolution[1]);
        }
        else if (screenSide == ScreenSide.Right)
        {
            touchZone = new Rect(resolution[0] * 0.55f, 0f, resolution[0] * 0.45f, resolution[1]);
        }

        isSetup = true;
    }

    void Awake()
    {
		DontDestroyOnLoad (gameObject);
        if (touchpadCanvas == null)
        {
            // The prefab is loaded by its Resources path, and Start looks up child images by name,
            // so the prefab's path and its child names must stay the same.
            touchpadCanvas = Instantiate(Resources.Load<GameObject>("Prefabs/TouchpadCanvas")); //The holder of all HUD things

            DontDestroyOnLoad(touchpadCanvas); //Don't get destroyed on scene load
        }

        //Iphone6's = 326
        if (screenPPI < 0)
        {
            screenPPI = Screen.dpi;
            // Screen.dpi returns 0 when the device does not report a value. Falling back to 300
            // keeps the inch-based distances from collapsing to zero pixels.
            if (screenPPI <= 0)
            {
                screenPPI = 300;
            }
        }
    }

    public void OnDisable()
    {
        // A touch that ends while the object is disabled is never seen, so the finger is released
        // here to keep the stick from staying locked to a finger id that is gone.
        currentFingerId = -1;
        output = Vector2.zero;
        // Before the first Start the images are not looked up yet.
        if (baseGfx == null) return;
        SetImageAlpha(baseGfx, 0f);
        SetImageAlpha(stickGfx, 0f);
    }

    // Use this for initialization
    void Start()
    {
        if (screenSide == ScreenSide.Left)
        {
            baseGfx = touchpadCanvas.transform.FindChild("LeftBase").GetComponent<UnityEngine.UI.Image>();
            stickGfx = touchpadCanvas.transform.FindChild("LeftStick").GetComponent<UnityEngine.UI.Image>();

            touchZone = new Rect(0, 0, Screen.width * 0.45f, Screen.height);
        }
        else if (screenSide == ScreenSide.Right)
        {
            baseGfx = touchpadCanvas.transform.FindChild("RightBase").GetComponent<UnityEngine.UI.Image>();
            stickGfx = touchpadCanvas.transform.FindChild("RightStick").GetComponent<UnityEngine.UI.Image>();

            touchZone = new Rect(Screen.width * 0.55f, 0, Screen.width * 0.45f, Screen.height);

            // The Right stick image is turned off, so only its base is visible. The alpha changes
            // that follow still apply to it.
            stickGfx.enabled = false;
        }

        SetImageAlpha(baseGfx, 0f);
        SetImageAlpha(stickGfx, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        // With no finger tracked, this runs every frame and fades the images a little more each
        // time.
        if (currentFingerId < 0)
            ResetJoystick();

        //Check every touch to see if it's in the touchZone
        for (int i = 0; i < Input.touchCount; i++)
        {
            // Each frame, at most one touch is consumed: either the tracked finger or the first
            // new touch inside the zone.
            if (HandleTouch(Input.GetTouch(i)))
                break;
        }
    }

    bool HandleTouch(Touch touch)
    {
        if (touch.fingerId == currentFingerId)
        { //Finger is already active
            
            //Ended or Cancelled
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                currentFingerId = -1; //Set finger to INACTIVE
                EndTouch(touch);
                return true;
            }

            UpdateTouch(touch);
            return true;
        }

        //If a finger is currently not in use and the touch begins in the touchZone...
        if (currentFingerId < 0 && touch.phase == TouchPhase.Began && touchZone.Contains(touch.position))
        {
            currentFingerId = touch.fingerId; //Set finger to ACTIVE
            BeginTouch(touch);
            return true;

        }

        return false;
    }

    protected virtual void BeginTouch(Touch touch)
    {
        ShowJoystick(touch.position);
        output = Vector2.zero;
    }

    protected virtual void UpdateTouch(Touch touch)
    {
        stickGfx.transform.position = touch.position;

        // Output is a raw pixel offset from the base and has no bound. The subclasses replace this
        // with values that are normalised.
        output = touch.position - (Vector2)baseGfx.transform.position;
    }

    protected virtual void EndTouch(Touch touch)
    {
        output = Vector2.zero;
    }

    protected virtual void ResetJoystick()
    {
        HideJoystick();
        output = Vector2.zero;
    }

    protected void ShowJoystick(Vector2 atPosition)
    {
        if (!isSetup) return;

        SetImageAlpha(baseGfx, 0.5f);
        SetImageAlpha(stickGfx, 1f);

        baseGfx.transform.position = stickGfx.transform.position = atPosition;
    }

    protected void HideJoystick()
    {
        // Both calls fade to zero over about c_fadeOutDuration seconds, because the step is
        // c_fadeOutDuration * dt / c_fadeOutDuration = dt.
        SetImageAlpha(baseGfx, Mathf.MoveTowards(baseGfx.color.a, 0f, c_fadeOutDuration * Time.deltaTime / c_fadeOutDuration));
        SetImageAlpha(stickGfx, Mathf.MoveTowards(stickGfx.color.a, 0f, Time.deltaTime / c_fadeOutDuration));
    }
    
    protected void SetImageAlpha(UnityEngine.UI.Image image, float value)
    {
        Color curColor = image.color;
        curColor.a = value;
        image.color = curColor;
    }

    /// <summary>
    /// This is static and filled in by the first Awake. The inch-to-pixel conversions in the
    /// subclasses depend on it.
    /// </summary>
    protected static float screenPPI = -1;

    #region Debugging

    [Conditional("DEBUG")]
    protected void Log(string message)
    {
        UnityEngine.Debug.Log("[ScreenJoystick] " + message);
    }

    #endregion
}
