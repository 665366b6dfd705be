/*
 * Wobbles the object around its starting rotation. Each Euler axis adds rotationAmount degrees
 * times the sine of time scaled by 0.1 and that axis's rotationSpeed, so a speed of 1 repeats
 * about every 63 seconds.
 */
using UnityEngine;

public class EndingTri : MonoBehaviour {
	
	Vector3 addEuler = new Vector3 (0.0f, 0.0f, 0.0f);
	public Vector3 rotationSpeed = new Vector3(1.0f, 2.0f, 3.0f);
	public Vector3 rotationAmount = new Vector3(10.0f, 10.0f, 10.0f);
	Quaternion orgRotation;
	
	void Start()
	{
		orgRotation = transform.rotation;
	}
	
	void Update()
	{
		addEuler.x = Mathf.Sin(Time.time * rotationSpeed.x * 0.1f);
		addEuler.y = Mathf.Sin (Time.time * rotationSpeed.y * 0.1f);
		addEuler.z = Mathf.Sin (Time.time * rotationSpeed.z * 0.1f);
		addEuler.Scale (rotationAmount);
		transform.rotation = Quaternion.Euler(orgRotation.eulerAngles + addEuler);
	}	
}
