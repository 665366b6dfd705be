/*
 * On OnStageWait, moves this stage's shatterPos transform to newPos in world space.
 */
using UnityEngine;

public class EndingChangeShatterPos : MonoBehaviour
{
    public Vector3 newPos;

    private void OnStageWait()
    {
        GetComponent<EndingStageData>().shatterPos.position = newPos;
    }
}
