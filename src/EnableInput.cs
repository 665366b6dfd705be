/*
 * Enables input wait seconds after each time this component is enabled.
 */
using UnityEngine;

public class EnableInput : MonoBehaviour 
{
    public float wait;

    void OnEnable()
    {
        Invoke("_EnableInput", wait);
    }

    void _EnableInput()
    {
        InputManager.Enable();
    }
}
