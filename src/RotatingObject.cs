/*
 * Spins the object about a chosen local axis. It either turns every physics step, or turns only
 * while the player is grounded and moving, in the direction of that movement.
 */
using UnityEngine;

public class RotatingObject : MonoBehaviour 
{
    public enum RotationType
    {
        Permanent,
        PlayerVelocity
    }
    public enum Axis
    {
        X,
        Y,
        Z
    }

    public RotationType type = RotationType.Permanent;
    public Axis axis = Axis.Z;
    public float speed = 1f;
    
    StoryPlayer storyPlayer;
    Animator anim;
    Vector3 rotationAxis;
    Rigidbody2D playerRigidbody;
    void Start()
    {
        if (axis == Axis.X) rotationAxis = new Vector3(1f, 0f, 0f);
        if (axis == Axis.Y) rotationAxis = new Vector3(0f, 1f, 0f);
        if (axis == Axis.Z) rotationAxis = new Vector3(0f, 0f, 1f);
        
        // MainPlayer takes precedence. With only a StoryPlayer, the animator is fetched from it on
        // each step.
        if (FindObjectOfType<MainPlayer>())
        {
            playerRigidbody = FindObjectOfType<MainPlayer>().GetComponent<Rigidbody2D>();
            anim = FindObjectOfType<MainPlayer>().GetComponentInChildren<Animator>();
        }
        else if (FindObjectOfType<StoryPlayer>())
        {
            playerRigidbody = FindObjectOfType<StoryPlayer>().GetComponent<Rigidbody2D>();
            storyPlayer = playerRigidbody.GetComponent<StoryPlayer>();
        }
    }

    void FixedUpdate ()
    {
        if (type == RotationType.Permanent)
        {
            // speed is degrees per physics step, so speed 1 at the default 0.02-second step is 50
            // degrees per second.
            transform.Rotate (rotationAxis, speed);
        }

        if (type == RotationType.PlayerVelocity)
        {
            if (storyPlayer != null) anim = storyPlayer.GetAnimator();

            if (anim.GetBool("Grounded"))
            {
                // The rotation uses the sum of both velocity components, with a dead band between
                // -1 and 1. For example, x 3 and y -2.5 sum to 0.5, so the object does not turn.
                float vel = playerRigidbody.velocity.x + playerRigidbody.velocity.y;
				
                if (vel > 1f) transform.Rotate(rotationAxis, speed);
				else if (vel < -1f) transform.Rotate(rotationAxis, -speed);
            }
        }
    }
}
