/*
 * Pulses an object's local scale, or a Light2D's range instead, between its starting size and that
 * size multiplied by scale, following the absolute sine of time.
 */
using UnityEngine;

public class ScaleObject : MonoBehaviour {

	public float speed = 0.5f;
	public float scale = 2;
	public bool randomizePhase = true;

	private Vector3 _scale;
	private Vector3 targetScale;
	private float _speed;
	private float phase;
	private bool isLight2D;
	private Light2D light2d;

	// Use this for initialization
	void Start () {
		if (randomizePhase) {
			phase = Random.Range(0f, 10f);
		} else {
			phase = 0f;
		}

		_speed = speed;
		_scale = this.transform.localScale;
		targetScale = new Vector3( _scale.x* scale, _scale.y*scale, _scale.z*scale );

		if (this.gameObject.GetComponent<Light2D>()) {
			isLight2D = true;
			light2d = this.gameObject.GetComponent<Light2D> ();
		}
	
	}
	
	// Update is called once per frame
	void Update () {

		// t goes from 0 to 1 and back every pi / speed seconds. t = 0 gives targetScale and t = 1
		// the start scale. A light takes only the x component as its range.
		float t = Mathf.Abs( Mathf.Sin( Time.time * _speed + phase ) )  ;
		if (!isLight2D) {
			transform.localScale = Vector3.Lerp(targetScale, _scale, t );
		} else {
			light2d.lightRange = Vector3.Lerp(targetScale, _scale, t ).x;
		}
	}
}
