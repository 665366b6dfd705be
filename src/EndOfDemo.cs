/*
 * Blocks opening the menu by key while this component is enabled, and allows it again when it is
 * disabled.
 */
using UnityEngine;

public class EndOfDemo : MonoBehaviour
{
    private void OnEnable()
    {
        MenuActivator.CanOpenMenuWithKey(false);
    }

    private void OnDisable()
    {
        MenuActivator.CanOpenMenuWithKey(true);
    }
}
