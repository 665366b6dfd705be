using UnityEngine;

public class PulsateObjectMaterialColor : MonoBehaviour {

	public Color color1;
	public Color color2;
	public float speed = 0.1f;
	public string colorName = "_Color";


	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Writes to sharedMaterial, so every object using that material pulses together. abs(sin)
		// gives a period of PI / speed.
		this.gameObject.GetComponent<Renderer>().sharedMaterial.SetColor(colorName, Color.Lerp(color1, color2, Mathf.Abs(Mathf.Sin(Time.time * speed))));

	
	}
}
