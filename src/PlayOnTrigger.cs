using UnityEngine;

/// <summary>
/// Inherit this class and inside of Awake call base.Awake(), then you can insert special functions for OnEnter, OnStay and OnExit.
/// 
/// All of those three speak for their own. The BoxCollider2D required component is added called from the MonoBehaviour awake. So that when the scripts added on the editor mode,
/// it will add the BoxCollider2D component.
/// 
/// The BoxCollider2D will also call Awake and it will automatically activate.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class PlayOnTrigger : MonoBehaviour {

    /// <summary>
    /// All enter, stay and exit methods check if the collided object is this one, so that nothing else can trigger the method.
    /// </summary>
    [Tooltip("The object to check the collision on.")]
    public Transform triggerObject;

    virtual protected void Awake()
    {
        // The first StoryPlayer in the scene is used. If there is none, FindObjectOfType returns
        // null and .transform throws.
        if (triggerObject == null)
            triggerObject = FindObjectOfType<StoryPlayer>().transform;
    }

	/// <summary>
	/// OnTriggerEnter2D call. Doesn't do anyting if the "other" is not the triggerObject, inside the GameObject;
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		// Only the collider whose own transform is triggerObject counts. A collider on a child
		// object does not pass this check.
		if(other.transform != triggerObject)
			return;

		OnEnter(other);
	}

	/// <summary>
	/// OnTriggerStay2D call. Doesn't do anyting if the "other" is not the triggerObject, inside the GameObject;
	/// </summary>
	private void OnTriggerStay2D(Collider2D other)
	{
		if(other.transform != triggerObject)
			return;

		OnStay(other);
	}

	/// <summary>
	/// OnTriggerExit2D call. Doesn't do anyting if the "other" is not the triggerObject, inside the GameObject;
	/// </summary>
	private void OnTriggerExit2D(Collider2D other)
	{
        if (other.transform != triggerObject)
            return;

		OnExit(other);
	}

	#region Virtual

	/// <summary>
	/// Use this for onTriggerEnter2D methods overrides. This is only called once, and when OnTriggerEnter2D is called.
	/// </summary>
	virtual protected void OnEnter(Collider2D other){ }

	/// <summary>
	/// Use this for onTriggerStay2D methods overrides. This is called anytime that the object is inside the trigger, so the script onTriggerStay can be used directly.
	/// </summary>
	virtual protected void OnStay(Collider2D other){ }

	/// <summary>
	/// Use this for onTriggerExit2D methods overrides. This is only called once, and when OnTriggerExit2D is called.
	/// </summary>
	virtual protected void OnExit(Collider2D other){ }

	#endregion
}
