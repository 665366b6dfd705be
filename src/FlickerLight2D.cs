/*
 * Randomly blanks a Light2D's alpha, then fades it back up to the alpha it had at Start.
 */
using UnityEngine;

public class FlickerLight2D : MonoBehaviour 
{
	float orgAlpha;
	
	Light2D _light;
	bool doFlicker;

    public int flickerChance = 10;
    public float reactivateSpeed = 5;

	void Start()
	{
		_light = GetComponent<Light2D>();
		orgAlpha = _light.lightColor.a;
	}

	void FixedUpdate()
	{
		// Integer Random.Range excludes 100, so flickerChance 10 gives a 10 percent chance per
		// physics step. Chances that come during a recovery are ignored.
		if (Random.Range(0, 100) < flickerChance)
		{
			if (!doFlicker)
			{
                doFlicker = true;
			    _light.lightColor.a = 0;
			}
		}
	}

	void Update () 
	{
		if (doFlicker)
		{
			// With reactivateSpeed 5, an alpha of 1 comes back in 0.2 seconds.
			_light.lightColor.a += Time.deltaTime * reactivateSpeed;
			if (_light.lightColor.a >= orgAlpha)
			{
				_light.lightColor.a = orgAlpha;
				
				doFlicker = false;
			}
		}
	}
}
