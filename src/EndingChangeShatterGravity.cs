/*
 * On OnStageWait, replaces the gravity of this object's EndingShatterGravity with newGravity.
 */
using UnityEngine;

public class EndingChangeShatterGravity : MonoBehaviour
{
    public Vector3 newGravity;

    private void OnStageWait()
    {
        gameObject.GetComponent<EndingShatterGravity>().gravity = newGravity;
    }

}
