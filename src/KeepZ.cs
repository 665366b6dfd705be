using UnityEngine;

public class KeepZ : MonoBehaviour {

	private float z;

	// Use this for initialization
    private void Awake()
    {
		this.z = this.transform.position.z;
	}

	// Update is called once per frame
    private void Update()
    {
		// Restores the depth captured in Awake every frame, so movement only changes x and y.
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.z);
	}
}
