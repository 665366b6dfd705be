/*
 * Sets up a 2D light on this object's renderer through Lighting2D.CreateLight in Awake, then each
 * frame scales the object to lightRange and pushes the color and volumetric strength into the
 * renderer's material.
 */
using UnityEngine;

public class Light2D : MonoBehaviour 
{
	public bool castShadow;
	public Texture lightTexture;
	public float lightRange;
	public Color lightColor = new Color(1.0f, 1.0f, 1.0f, 1);
	public bool isVolumetric = false;
	public float volumetricStrength = 0.3f;
	public bool dontUpdateLightProperties = false;

	private GameObject lightPlaneGO;
	private GameObject volLightPlaneGO;
	private Texture mainTex;

	void Awake()
	{
		if (!Lighting2D.allowEffectLights) isVolumetric = false;

		if (lightTexture == null)
			lightTexture = GetComponent<Renderer>().material.mainTexture;

		Lighting2D.CreateLight(gameObject, lightRange, lightColor, lightTexture, castShadow);
		// Comes after CreateLight because that call sets the material's shader itself and would
		// replace the volumetric one.
		if (isVolumetric && GetComponent<Renderer>().material.shader.name != "Lighting2D/Light Volumetric")
			GetComponent<Renderer>().material.shader = Shader.Find("Lighting2D/Light Volumetric");

		Update(); // Force update
	}

	void Update()
	{
		transform.localScale = new Vector3(lightRange, lightRange, lightRange);

		// The scale above is applied even when property updates are turned off.
		if (dontUpdateLightProperties) return;

		GetComponent<Renderer>().material.color = lightColor;
		if (isVolumetric)
			GetComponent<Renderer>().material.SetFloat("_VolumetricStrength", volumetricStrength);
	}
}
