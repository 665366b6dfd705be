using UnityEngine;

/// <summary>
/// Intended as a public way of enabling/disabling player input with animations
/// </summary>
public class TogglePlayerInput : MonoBehaviour {
    /// <summary>
    /// The player component that will have its input switched off/on
    /// </summary>
    public StoryPlayer storyPlayer;
    /// <summary>
    /// The camera that will be zoomed in
    /// </summary>
    public StoryCamera storyCamera;
    /// <summary>
    /// The zoom amount of the camera
    /// 1 = normal zoom, 0 = maximum zoom
    /// </summary>
    [HideInInspector]
    public float zoomFactor = 0.6f;
    [HideInInspector]
    public float timeScale = 1;
    /// <summary>
    /// The zoom in/out speed
    /// x = minimum, y = maximum
    /// </summary>
    [HideInInspector]
    public Vector2 minMaxZoomSpeed = new Vector2(1, 100);
    /// <summary>
    /// The distance from the original camera distance below which input is re-enabled
    /// </summary>
    [HideInInspector]
    public float reenableInputThreshold = 2;
    /// <summary>
    /// Whether the camera should zoom in
    /// </summary>
    private bool doZoom;
    /// <summary>
    /// Whether the camera should start/stop zooming
    /// </summary>
    private bool toggleZoom;
    /// <summary>
    /// The orginal distance of the camera's gameobject
    /// </summary>
    private float originalDistance;
    /// <summary>
    /// The original camera offset
    /// </summary>
    private Vector2 originalCameraOffset;
    /// <summary>
    /// The distance between the original and the new camera distance
    /// </summary>
    private float zoomDistance;
    /// <summary>
    /// The current speed applied to the camera movement speed
    /// </summary>
    private float curZoomSpeed = 10;
    /// <summary>
    /// The offset added to the camera while zoomed in
    /// </summary>
    [HideInInspector]
    public Vector2 cameraZoomOffset;

    private void Start() {
        if (storyPlayer == null) {
            storyPlayer = GetComponentInParent<StoryPlayer>();
        }

        if (storyCamera == null) {
            StoryCamera[] cams = FindObjectsOfType<StoryCamera>();

            for (int i = 0; i < cams.Length; i++) {
                // Matches by GameObject name rather than tag. storyCamera stays null if no camera
                // has this name.
                if (cams[i].name == "Main Camera") {
                    storyCamera = cams[i];
                    break;
                }
            }
        }
    }

    private void Update() {
        if (toggleZoom) {
            // Zooms in only while input is off. Once input is back on, the zoom-out branch runs
            // instead.
            if (doZoom && !storyPlayer.useInput) {
                storyCamera.distance = Mathf.MoveTowards(storyCamera.distance, originalDistance * zoomFactor, curZoomSpeed * Time.deltaTime);

                // dist is the remaining fraction of the zoom, from 1 at the start to 0 at the
                // target. With distance 10 and zoomFactor 0.6, the target is 6 and zoomDistance is
                // 4. At distance 8, dist is 0.5, the speed is lerp(1, 100, 0.5) = 50.5, and the
                // offset is halfway. Zooming in therefore starts fast and slows near the end.
                float dist = Mathf.Abs(storyCamera.distance - (originalDistance * zoomFactor)) / zoomDistance;

                curZoomSpeed = Mathf.Lerp(minMaxZoomSpeed.x, minMaxZoomSpeed.y, dist);

                storyCamera.cameraOffset = Vector2.Lerp(originalCameraOffset + cameraZoomOffset, originalCameraOffset, dist);
            }
            else {
                storyCamera.distance = Mathf.MoveTowards(storyCamera.distance, originalDistance, curZoomSpeed * Time.deltaTime);
                // The offset step is divided by the maximum speed: at speed 100 the offset moves
                // at most 1 unit per second.
                storyCamera.cameraOffset = Vector2.MoveTowards(storyCamera.cameraOffset, originalCameraOffset, (curZoomSpeed * Time.deltaTime) / minMaxZoomSpeed.y);

                float dist = Mathf.Abs(storyCamera.distance - (originalDistance * zoomFactor)) / zoomDistance;

                // Zooming out starts at maximum speed near the zoomed distance and slows to the
                // minimum near the original one.
                curZoomSpeed = Mathf.Lerp(minMaxZoomSpeed.y, minMaxZoomSpeed.x, dist);

                // Input returns once the camera is within 2 units of the original distance. The
                // final snap happens on a later frame, once it is within 0.1.
                if (Mathf.Abs(storyCamera.distance - originalDistance) < reenableInputThreshold && !storyPlayer.useInput) {
                    storyPlayer.useInput = true;
                }
                else if (Mathf.Abs(storyCamera.distance - originalDistance) <= 0.1f) {
                    toggleZoom = false;
                    storyCamera.distance = originalDistance;
                }
            }
        }
    }

    /// <summary>
    /// setInput 1 disables input and starts the zoom-in. Any other value lets Update zoom back out
    /// and re-enable input. When zoomFactor is 1 there is no zoom and input is toggled directly.
    /// </summary>
    public void DisableInput(int setInput) {
        doZoom = (setInput == 1) ? true : false;

        if(zoomFactor != 1) {
            if (doZoom) {
                // The originals are captured only when no zoom is under way, so calling this again
                // while zoomed or zooming keeps the real distance and offset.
                if (!toggleZoom) {
                    originalDistance = storyCamera.distance;
                    originalCameraOffset = storyCamera.cameraOffset;
                }
                toggleZoom = true;
                curZoomSpeed = minMaxZoomSpeed.y;
                storyPlayer.useInput = false;

                // The guard above excludes zoomFactor 1, which would make this zero and the
                // divisions in Update divide by zero.
                zoomDistance = Mathf.Abs(originalDistance - originalDistance * zoomFactor);
            }
        }
        else {
            if (doZoom) {
                storyPlayer.useInput = false;
            } else {
                storyPlayer.useInput = true;
            }
        }
    }

    /// <summary>
    /// Snaps straight back to the values captured by the last zoom-in.
    /// </summary>
    public void EnableInputHard() {
        storyPlayer.useInput = true;
        storyCamera.cameraOffset = originalCameraOffset;
        storyCamera.distance = originalDistance;
    }
}
