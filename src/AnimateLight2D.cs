/*
 * Pulses a Light2D's range around its Start value with a sine wave, and can swing its color
 * between two colors.
 */
using UnityEngine;

public class AnimateLight2D : MonoBehaviour 
{
	public float sizeChange;
    public float sizeChangeSpeed = 1;

    public float colorChangeSpeed;
    public Color color1, color2;
	
    Light2D _light;
	float orgRange;

	void Start()
	{
		_light = GetComponent<Light2D>();
		// Range is stored once, so the pulse always centers on the starting range. With sizeChange
		// 2, the range stays within orgRange plus or minus 2.
		orgRange = _light.lightRange;
	}

	void Update () 
	{
        _light.lightRange = orgRange + Mathf.Sin(Time.time * sizeChangeSpeed) * sizeChange;

        if (colorChangeSpeed != 0)
        {
            // Color.Lerp clamps t to 0..1, so the color holds at color1 for the whole negative
            // half of each sine cycle.
            _light.lightColor = Color.Lerp(color1, color2, Mathf.Sin(Time.time * colorChangeSpeed));
        }
	}
}
