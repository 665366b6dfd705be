/*
 * When its animator state is entered, this stops the player's steps through the PlayerSoundEvents
 * component on the Animator's GameObject.
 */
using UnityEngine;

public class StopPlayerStep : StateMachineBehaviour {
	
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.GetComponent<PlayerSoundEvents>().StopPlayerSteps();
	}
}
