using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pushes one colour, plus an offset and an alpha scale, to every child renderer and Light2D each
/// frame; children whose name starts with '*' are left alone.
/// </summary>
public class ChangeColor : MonoBehaviour {

	public bool getColorFromParent;
	public string colorName = "_Color";

	public Color add = Color.clear;
	[Range(0.0f,1.0f)]
	public float alphaAdj = 1f;
	public bool allAsOneMaterial;


	[SerializeField]
	private Color _color = new Color(72f/255f, 180f/255f, 1f, 1f);
	public Color color
	{
		get { return _color; }
		set
		{
			// The setter recomputes sumColor, so Update uses the new value on the next frame.
			_color = value;
			SumColors();
		}
	}
	private Renderer[] renderers;
	private Light2D[] lights;
	private Color sumColor;
	private Material mat;
	private Material lightMat;

	void Start ()
	{
		if(getColorFromParent)
		{
			//if this object has a Light2D script, get it color.
			Light2D l = GetComponent<Light2D>();
			if(l != null)
			{
				// Goes through the property so sumColor is refreshed.
				color = l.lightColor;
			}
			else //if the object has a renderer, and no color script get this color.
			{
				Renderer r = GetComponent<Renderer>();
				if(r != null)
				{
					color = r.material.color;
				}
			}
		}
		lights = GetComponentsInChildren<Light2D>();
		renderers = GetComponentsInChildren<Renderer>();

		List<Renderer> rList = new List<Renderer>();
		List<Light2D> lList = new List<Light2D>();



		foreach(Renderer r in renderers)
		{

			if(r.gameObject.name.StartsWith("*")) continue; //ignore all objects which start with a *

			// Light2D renderers are skipped here and handled in the lights loop, so they are not
			// coloured twice.
			if(r.GetComponent<Light2D>() != null) continue; //ignore all Light2D objects

			if(allAsOneMaterial)
			{
				// With allAsOneMaterial, every renderer shares one copied material, and Update
				// sets the colour only once.
				mat = (mat == null) ? new Material(r.material) : mat;
				r.material = mat;
			}

			rList.Add(r);
		}

		foreach(Light2D l in lights)
		{

			if(l.gameObject.name.StartsWith("*")) continue;


			if(allAsOneMaterial)
			{
				lightMat = (lightMat == null) ? new Material(l.GetComponent<Renderer>().material) : lightMat;
				SumColors();
				lightMat.SetColor(colorName, sumColor);
				l.GetComponent<Renderer>().material = lightMat;
			}

			lList.Add(l);

		}
		lights = lList.ToArray();
		renderers = rList.ToArray();
		SumColors();
	}

	private void SumColors()
	{
		// Example: _color (0.2, 0.5, 1, 1) with add (0.1, 0, 0, 0) and alphaAdj 0.5 gives (0.3,
		// 0.5, 1, 0.5). Channels are not clamped.
		sumColor = _color;

		sumColor.r += add.r;
		sumColor.g += add.g;
		sumColor.b += add.b;
		sumColor.a += add.a;


		sumColor.a = sumColor.a*(alphaAdj);
	}


	void Update ()
	{
		//if not set as a single material
		if(!allAsOneMaterial || mat == null)
		{
			//for each renderer in the list (only the ones in Start)
			foreach(Renderer r in renderers)
			{
				r.material.SetColor(colorName, sumColor);
			}
		}
		else //use only the stored material instance (much faster, but need to properly ignore all other renderer)
		{
			mat.SetColor(colorName, sumColor);
		}

		//observe all of the lights.
		if(!allAsOneMaterial || lightMat == null)
		{
			//loop through each light for color change
			foreach(Light2D l in lights)
			{
				l.lightColor = sumColor;
			}
		}
		else
		{
			lightMat.SetColor(colorName, sumColor);
		}

	}
}
