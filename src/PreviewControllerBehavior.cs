/*
 * On exiting its animator state, notifies the object's PreviewController that the preview slide
 * has finished.
 */
using UnityEngine;

public class PreviewControllerBehavior : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		PreviewController pc = animator.gameObject.GetComponent<PreviewController> ();

		pc.OnAnimationEnd ();
	}


}
