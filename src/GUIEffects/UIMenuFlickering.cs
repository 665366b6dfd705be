/*
 * Makes a UI Image flicker each frame by scaling its material's noise texture vertically with a
 * sum of two sine waves, and passes the speed on to the shader.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUIEffects {
	public class UIMenuFlickering : MonoBehaviour {
		private Material flickerMaterial;
		private Vector2 currrentNoiseScale;
		public Vector2 noiseScale = new Vector2(1.0f, 4.0f);
		public Vector2 speed = Vector2.one;

		void Start () {
			flickerMaterial = GetComponent<Image>().material;
		}
		
		void Update () {
			float growth = Mathf.Sin(Time.time * speed.x) + Mathf.Sin(Time.time * 0.23f * speed.x);
			//Make the animation seem sharper
			if(growth < 0.5f && growth > -0.5f) {
				if(growth > 0.0f) {
					growth = 0.5f;
				} else {
					growth = -0.5f;
				}
			}
			currrentNoiseScale = new Vector2(noiseScale.x, noiseScale.y * growth);
			flickerMaterial.SetTextureScale("_NoiseTex", currrentNoiseScale);
			flickerMaterial.SetVector("_Speed", speed);
		}
	}
}
