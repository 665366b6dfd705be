using UnityEngine;

public class ProceduralAnimationMenu : MonoBehaviour {
    public Transform frontHandController;
    public Transform frontHandSocket;

    private bool isInMenu;
    private Vector3 handReset, handUp, handDown;

    /// <summary>
    /// Transform.Rotate adds to the current rotation every frame, so the hand keeps turning while
    /// input is held. Positive input on either axis selects handUp.
    /// </summary>
    private void LateUpdate() {
        if (isInMenu) {
            if (InputManager.GetAxisRaw("UpDown") > 0 || InputManager.GetAxisRaw("GravityUpDown") > 0) {
                if (frontHandController != null) {
                    frontHandController.Rotate(handUp);
                }
            }
            else if (InputManager.GetAxisRaw("UpDown") < 0 || InputManager.GetAxisRaw("GravityUpDown") < 0) {
                if (frontHandController != null) {
                    frontHandController.Rotate(handDown);
                }
            }
            else {
                if (frontHandController != null) {
                    frontHandController.Rotate(handReset);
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
            handReset = new Vector3(frontHandController.rotation.x, frontHandController.rotation.y,
                frontHandController.rotation.z);
            handUp = new Vector3(frontHandController.rotation.x, frontHandController.rotation.y,
                frontHandController.rotation.z - 20);
            handDown = new Vector3(frontHandController.rotation.x, frontHandController.rotation.y,
                frontHandController.rotation.z + 20);
        }
        else {
            isInMenu = false;
        }
    }
}
