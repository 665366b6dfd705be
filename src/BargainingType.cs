/*
 * Shifts this object along local x against its parent's horizontal movement since Start, scaled by
 * direction. It stops updating once the parent has moved maxRange or more; a maxRange of 0 means
 * no limit.
 */
using UnityEngine;

public class BargainingType : MonoBehaviour {

    public Transform parent;
    public float direction = -1;
    [Range(0f, 100f)]
    public float maxRange;

    private float startParentPositionX;
    private Vector3 startPosition;
    private float distanceX;

    private void Start()
    {
        parent = transform.parent;
        startParentPositionX = parent.transform.localPosition.x;
        startPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
    }
    private void Update()
    {
        // With direction -1, a parent moving +2 gives distanceX -2 and an x offset of -2, so the
        // child moves back by as much as the parent moved.
        distanceX = startParentPositionX - parent.transform.localPosition.x;
        if(maxRange == 0 || maxRange > Mathf.Abs(distanceX))
        {
            transform.localPosition = startPosition - (new Vector3(direction * distanceX, 0,0));
        }
    }
}
