using System.IO;
using UnityEngine;

/// Controls whether this object is tracked by the main camera or not.
///
/// When placed on a Player instance will attempt to make sure nearby enemies
/// are within the camera bounds while in combat.
public class CameraTracker : MonoBehaviour, ITriggerable, ICameraTrackable, IResettable
{
    #region Fields ============================================================
    /// <summary>
    /// This is the blend weight from 0 to 1 between the camera's main target and this object.
    /// </summary>
    private float lerpPosition;

    /// <summary>
    /// How far on either side the tracker will allow camera to track the target (center object)
    /// </summary>
    public float horizontalPadding = 4.5f;

    /// <summary>
    /// How far above and below the tracker will allow camera to track the target (center object)
    /// </summary>
    public float verticalPadding = 4.5f;
    public bool isTracked = true;
    public float lerpDuration = 1f;
    #endregion

    #region Unity events ======================================================
    private void Awake ()
    {
        // The object starts fully in or out, so nothing eases in when the scene loads.
        lerpPosition = isTracked ? 1f : 0f;
    }
    #endregion

    #region Camera tracking interface =========================================
    public bool IsCameraTracked ()
    {
        // The object still counts as tracked while it eases out, until the weight reaches zero.
        return isTracked || lerpPosition > Mathf.Epsilon;
    }

    public void SetCameraTracked (bool value)
    {
        isTracked = value;
    }

    public Rect GetCameraArea (Vector2 cameraMainTargetPosition)
    {
        // The blend only advances when this method is called, so it assumes one call per frame.
        // With lerpDuration 1, a full transition takes one second.
        lerpPosition = Mathf.MoveTowards(lerpPosition, isTracked ? 1f : 0f, Time.deltaTime / lerpDuration);

        var player = GetComponent<Player>();
        // The area spans twice each padding. With the defaults, that is 9 by 9 units.
        var area = new Rect(0f, 0f, 2f * horizontalPadding, 2f * verticalPadding);
        area.center = player
            ? player.GetCenter()
            : (Vector2)transform.position;

        // lerp to original self position as time passes
        area.center = Vector2.Lerp(cameraMainTargetPosition, area.center, lerpPosition);

        return area;
    }
    #endregion

    #region ITriggerable interface ============================================
    public void Trigger (bool activated)
    {
        isTracked = activated;
    }
    #endregion


    /// record if tracking is ON or OFF


    public void SaveObjectState (BinaryWriter writer)
    {
        // The write order must match RestoreObjectState: bool first, then float.
        writer.Write(isTracked);
        writer.Write(lerpPosition);
    }


    /// restore if tracking is ON or OFF


    public void RestoreObjectState (BinaryReader reader)
    {
        isTracked = reader.ReadBoolean();
        lerpPosition = reader.ReadSingle();
    }
}
