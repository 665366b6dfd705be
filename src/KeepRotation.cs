using UnityEngine;

/// <summary>
/// Keeps the rotation of an object in a certain direction
/// </summary>
public class KeepRotation : MonoBehaviour {
    private Vector3 initRotation;

    private void Start() {
        initRotation = transform.eulerAngles;
    }

    private void LateUpdate() {
        // Runs after animation each frame. X and y are forced to zero and only the starting z
        // angle is kept.
        transform.eulerAngles = new Vector3(0f, 0f, initRotation.z);
    }
}
