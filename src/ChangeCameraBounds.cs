/*
 * When the tracked object enters this trigger, this sets the assigned BoxCollider2D's width and
 * horizontal offset to fixed values and keeps its height and vertical offset. If no object is
 * assigned, it tracks the StoryPlayer's transform.
 */
using UnityEngine;

public class ChangeCameraBounds : MonoBehaviour
{
    public BoxCollider2D boxCollider;
    public Transform trackObject;

    private BoxCollider2D col;

    public float newWidth = 10;
    public float newOffsetX = 10;

    void Start()
    {
        if (trackObject == null)
        {
            trackObject = FindObjectOfType<StoryPlayer>().transform;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform == trackObject)
        {
            if (boxCollider)
            {
                // Only the x components change, so entering more than once just reapplies the same
                // values.
                boxCollider.size = new Vector2(newWidth, boxCollider.size.y);
                boxCollider.offset = new Vector2(newOffsetX, boxCollider.offset.y);
            }
        }
    }
}
