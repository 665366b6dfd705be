/*
 * Turns 2D trigger enter and exit events from one chosen kind of object into lists of actions on
 * other objects: setting their ITriggerable state or switching their camera tracking. Enter runs
 * onEnter in list order and exit runs onExit; because Trigger is also the ITriggerable entry
 * point, a MultiTrigger can be the target of another and so chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiTrigger : MonoBehaviour, ITriggerable
{
	[System.Serializable]
	public class TriggerAction
	{
		public ActionType type;
		public GameObject target;
	}
	public enum ObjectType { MainPlayer, MirrorPlayer, Player, FaceBox, All }
	public enum ActionType { TriggerTrue, TriggerFalse, EnableCameraTracking, DisableCameraTracking }

	public ObjectType triggeringType = ObjectType.Player;
	public List<TriggerAction> onEnter = new List<TriggerAction>();
	public List<TriggerAction> onExit = new List<TriggerAction>();

	/// <summary>
	/// MainPlayer and any unlisted value require a MainPlayer component; All accepts a Player or a
	/// FaceBox.
	/// </summary>
	private bool CorrectObjectType (GameObject obj) {
		switch (triggeringType) {
		case ObjectType.Player :
			return obj.GetComponent<Player>() != null;
		case ObjectType.FaceBox :
			return obj.GetComponent<FaceBox>() != null;
		case ObjectType.MirrorPlayer :
			return obj.GetComponent<MirrorPlayer>() != null;
		case ObjectType.All :
			return obj.GetComponent<Player>() != null || obj.GetComponent<FaceBox>() != null;
		case ObjectType.MainPlayer :
		default :
			return obj.GetComponent<MainPlayer>() != null;
		}
	}
	/// <summary>
	/// Fires for each qualifying collider that enters, so two such objects entering give two runs
	/// of onEnter.
	/// </summary>
	private void OnTriggerEnter2D (Collider2D other) {

		if (CorrectObjectType (other.gameObject)) Trigger (true);
	}
	private void OnTriggerExit2D (Collider2D other) {

		if (CorrectObjectType (other.gameObject)) Trigger (false);
	}
	public void Trigger (bool activated)
	{
		if (activated) {

			foreach (TriggerAction action in onEnter) {

				PerformAction (action);			
			}
		}
		else  {

			foreach (TriggerAction action in onExit) {

				PerformAction (action);			
			}
		}
	}
	/// <summary>
	/// A target on which GetInterfaceComponent finds no matching interface is skipped; several
	/// actions may aim at one target and run in order.
	/// </summary>
	private void PerformAction (TriggerAction action)
	{
		switch (action.type)
		{
			// Trigger the state.
			case ActionType.TriggerTrue :
				ITriggerable trigger = action.target.GetInterfaceComponent<ITriggerable>();
				if (trigger != null) trigger.Trigger(true);
				break;		
			// Revert the trigger state.
			case ActionType.TriggerFalse :
				trigger = action.target.GetInterfaceComponent<ITriggerable>();
				if (trigger != null) trigger.Trigger(false);
				break;
			// Enable the camera trackability.
			case ActionType.EnableCameraTracking :
				ICameraTrackable cameraTrack = action.target.GetInterfaceComponent<ICameraTrackable>();
				if (cameraTrack != null) cameraTrack.SetCameraTracked(true);
				break;		
			// Disable the camera trackability.
			case ActionType.DisableCameraTracking :
				cameraTrack = action.target.GetInterfaceComponent<ICameraTrackable>();
				if (cameraTrack != null) cameraTrack.SetCameraTracked(false);
				break;
		}
	}
}
