/*
 * A platform that a trigger shows or hides. Being visible means the collider is enabled and the
 * Animator plays its spawn states. startHidden sets both the initial state and how Trigger reads
 * its flag. The save state is two booleans, and RestoreObjectState must read them in the order
 * SaveObjectState writes them.
 */
using System.IO;
using UnityEngine;

public class HiddenPlatform : MonoBehaviour, ITriggerable, IResettable
{
    GameObject baseVisuals;

    Animator myAnimator;
    Collider2D myCollider;


    public bool startHidden = false;


    void Start()
    {
        myAnimator = this.RequireComponent<Animator>();
        myCollider = this.RequireComponent<Collider2D>();


        if (startHidden)
        {
            myAnimator.Play("Hidden");
            myCollider.enabled = false;
        }
    }


    /// <summary>
    /// The mapping is reversed by startHidden. When the platform starts hidden, true spawns it.
    /// When it starts shown, true hides it and false shows it again.
    /// </summary>
    public void Trigger(bool activated)
    {
        // Activated
        if (activated)
        {
            if (startHidden)
            {
                Spawn(); // If it's initially hidden, spawn it
            }
            else
            {
                Despawn(); // Otherwise, despawn it if it's visible
            }
        }
        else
        {
            if (startHidden)
            {
                Despawn(); // If it's hidden at the start, despawn it
            }
            else
            {
                Spawn(); // Otherwise, spawn it if it's invisible
            }
        }
    }


    void Spawn()
    {
        myAnimator.SetTrigger("Spawn");
        myCollider.enabled = true;

        AudioManager.Instance().Play2D("hidden-patform-spawning", 1, 1);
    }

    void Despawn()
    {
        myAnimator.SetTrigger("Despawn");
        myCollider.enabled = false;

        AudioManager.Instance().Play2D("hidden-patform-despawning", 1, 1);
    }

    /// <summary>
    /// The order is startHidden first, then the collider state. RestoreObjectState reads them in
    /// this same order.
    /// </summary>
    public void SaveObjectState(BinaryWriter writer)
    {
        writer.Write(startHidden);
        writer.Write(myCollider.enabled);
    }

    /// <summary>
    /// Playing the states directly, instead of setting the triggers, restores the state without a
    /// spawn animation or sound.
    /// </summary>
    public void RestoreObjectState(BinaryReader reader)
    {
        bool colliderEnabled;

        startHidden = reader.ReadBoolean();
        colliderEnabled = reader.ReadBoolean();

        if (colliderEnabled)
        {
            // this is to fix a weird desync with the Animator
            myCollider.enabled = true;
            myAnimator.Play("Idle");
        }
        else
        {
            myCollider.enabled = false;
            myAnimator.Play("Hidden");
        }
    }
}
