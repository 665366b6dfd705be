using UnityEngine;

/// <summary>
/// Lets this object's meshes come together out of shards, anew on every Restart.
/// </summary>
public class FadeShatterizer : MonoBehaviour
{
	private Shatterizer shatterizer;

	public void Restart()
	{
		// A fade still running is finished first, so only one effect drives the materials.
		if (shatterizer != null) shatterizer.Finish();
		shatterizer = Shatterizer.New(Shatterizer.ShatterMode.Create);
		shatterizer.origin = transform.position;
		shatterizer.AddObject(gameObject);
		shatterizer.Run();
	}
}
