/*
 * Story level exit that reports completion to StoryManager and finds the StoryPlayer object when
 * none is set.
 */
using UnityEngine;

public class StoryExit : ExitGate {
	override protected void OnExit ()
	{
		StoryManager.instance.OnLevelCompleted ();
	}

	override protected void GetPlayer()
	{
		if (player == null) {
			StoryPlayer p = FindObjectOfType<StoryPlayer>();
			if (p) player = p.gameObject;
		}
	}
}
