using UnityEngine;

/// <summary>
/// The level exit: when its player enters the trigger, the level is completed.
/// </summary>
public class ExitGate : MonoBehaviour
{
	public GameObject player;

	private void Start()
	{
		GetPlayer();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		GetPlayer();
		if (other.gameObject == player) OnExit();
	}

	protected virtual void OnExit()
	{
		LevelManager.Instance().OnLevelCompleted();
	}

	/// <summary>
	/// Searches only when no player is set.
	/// </summary>
	protected virtual void GetPlayer()
	{
		if (player == null)
		{
			MainPlayer p = FindObjectOfType<MainPlayer>();
			if (p) player = p.gameObject;
		}
	}
}
