/*
 * A checkbox used as a button: ticking test, also in edit mode, logs each connected joystick name
 * once and then clears the box.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestControllerType : MonoBehaviour
{
    public bool test;

    void Update()
    {
        if (test)
        {
            test = false;
            string[] results = Input.GetJoystickNames();
            foreach (var item in results)
            {
                Debug.Log(item);
            }
        }
    }
}
