/*
 * Requires a BoxCollider2D and a RectTransform on this object and runs its callbacks in edit mode
 * as well as in play mode.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class AutoSizeBoxCollider2D : MonoBehaviour 
{
    void Start()
    {
    }

    void Update()
    {

    }
}
