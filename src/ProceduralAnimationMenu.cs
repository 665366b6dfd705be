using UnityEngine;

public class ProceduralAnimationMenu : MonoBehaviour {
    public Transform frontHandController;
    public Transform frontHandSocket;

    private bool isInMenu;
    private Vector3 handReset, handUp, handDown;

    /// <summary>
    /// The hand is set to the pose for the input each frame, so it holds it while input is held
    /// and returns to handReset without input. Positive input on either axis selects handUp.
    /// </summary>
    private void LateUpdate() {
        if (isInMenu) {
            if (InputManager.GetAxisRaw("UpDown") > 0 || InputManager.GetAxisRaw("GravityUpDown") > 0) {
                if (frontHandController != null) {
                    frontHandController.localEulerAngles = handUp;
                }
            }
            else if (InputManager.GetAxisRaw("UpDown") < 0 || InputManager.GetAxisRaw("GravityUpDown") < 0) {
                if (frontHandController != null) {
                    frontHandController.localEulerAngles = handDown;
                }
            }
            else {
                if (frontHandController != null) {
                    frontHandController.localEulerAngles = handReset;
                }
            }
        }
    }

    /// <summary>
    /// The offsets are captured when the menu opens: handUp subtracts 20 from z and handDown adds
    /// 20. Passing true requires frontHandController to be assigned, since it is read here without
    /// a null check.
    /// </summary>
    public void SwitchToMenu(bool inMenu) {
        if (inMenu) {
            isInMenu = true;
            handReset = new Vector3(frontHandController.localEulerAngles.x, frontHandController.localEulerAngles.y,
                frontHandController.localEulerAngles.z);
            handUp = new Vector3(frontHandController.localEulerAngles.x, frontHandController.localEulerAngles.y,
                frontHandController.localEulerAngles.z - 20);
            handDown = new Vector3(frontHandController.localEulerAngles.x, frontHandController.localEulerAngles.y,
                frontHandController.localEulerAngles.z + 20);
        }
        else {
            isInMenu = false;
        }
    }
}
