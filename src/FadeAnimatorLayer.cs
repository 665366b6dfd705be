/*
 * Blends an animator layer on the player and can slow time as the player crosses this trigger.
 * Start records the collider's left edge. On entry, it finds the layer and the zone width. While
 * the player is inside, it sets the layer weight and timeScale from the player's x position. Exit
 * and OnDisable restore normal time.
 */
using UnityEngine;

public class FadeAnimatorLayer : MonoBehaviour {
	public float minTimeScale = 1.0f;
	
	public string blendLayerName;
	
	float fadeDistanceX;
	Vector3 startPos;
	Vector3 endPos;
	
	bool leftToRight;
	
	int blendLayerIndex;
	Animator anim;
	
	StoryPlayer player;

	void Start () {
		player = FindObjectOfType<StoryPlayer>();

        startPos = GetComponent<Collider2D>().bounds.min;
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		if(other.GetComponent<StoryPlayer>()) {

			anim = player.GetComponentInChildren<Animator>();
			if(blendLayerName != string.Empty) {
				// If no layer matches, blendLayerIndex stays 0. If several layers match, the last
				// one wins.
				for(int i = 0;i < anim.layerCount;i++) {
					if(anim.GetLayerName(i) == blendLayerName) {
						blendLayerIndex = i;
					}
				}
			}
			
            fadeDistanceX = GetComponent<Collider2D>().bounds.size.x;
		}
	}
	
	void OnTriggerStay2D (Collider2D other) {
		// Only the player sets the blend; the animator and width come from its entry.
		if(!other.GetComponent<StoryPlayer>()) return;

		// The value is 1 at the left edge and 0 at the right edge. For example, start 0, width 10
		// and player x 2 give (10 - 2) / 10 = 0.8.
		float blendAmount = (((startPos.x + fadeDistanceX) - player.transform.position.x) / fadeDistanceX);

		float _blendAmount;
		if(blendAmount > 1) {
			_blendAmount = 1;
		} else if(blendAmount > 0) {
			_blendAmount = blendAmount;
		} else {
			_blendAmount = 0;
		}
		
		// This uses the unclamped blend. For example, with minTimeScale 0.3, a blend of 0.5 gives
		// timeScale 0.5 and a blend of 0.8 gives the floor of 0.3.
		if(minTimeScale != 1) {
			if(blendAmount <= 0) {
				Time.timeScale = 1;
			} else if(blendAmount < (1 - minTimeScale)) {
				Time.timeScale = 1 - blendAmount;
			} else {
				Time.timeScale = minTimeScale;
			}
		}
		
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
		if(blendLayerName != string.Empty)
			anim.SetLayerWeight(blendLayerIndex, _blendAmount);
	}
	
	void OnTriggerExit2D (Collider2D other) {
		if(!other.GetComponent<StoryPlayer>()) return;

		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		if(blendLayerName != string.Empty)
			anim.SetLayerWeight(blendLayerIndex, 0);		
	}
	
	void OnDisable() {
		// Restores normal time and physics steps if the zone is disabled while the player is inside.
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
	}
}
