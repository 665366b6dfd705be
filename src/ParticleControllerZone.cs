/*
 * Particle systems start stopped. A StoryPlayer entering the trigger plays them and sets the fade
 * toward visible, and leaving stops them and sets the fade toward invisible. Each LateUpdate moves
 * a shared alpha by 5 per second toward 1 or 0 and applies it to every system. It writes either
 * each live particle's color or a named material color.
 */
using UnityEngine;

public class ParticleControllerZone : MonoBehaviour {

    // Loops through the assigned Particle systems, stopping them all
    // and fading in/out their particles
    
    public ParticleSystem[] particleSystems;
    public bool changeRendererColor = false;
	
	bool fadeInParticles = false;

    public string colorName = string.Empty;
	
	float particleAlpha;

	void Awake () {
        foreach (ParticleSystem ps in particleSystems)
        {
            // Stop this particle effect
            ps.Stop();
        }
	}

	void OnTriggerEnter2D (Collider2D other) {
		if(other.GetComponent<StoryPlayer>()) {
            foreach (ParticleSystem ps in particleSystems)
            {
                // Start playing the effect again
                ps.Play();
            }
			fadeInParticles = true;
		}
	}
	
	void OnTriggerExit2D (Collider2D other) {
		if(other.GetComponent<StoryPlayer>()) {
            foreach (ParticleSystem ps in particleSystems)
            {
                // Stop this particle effect
                ps.Stop();
            }
			fadeInParticles = false;
		}
	}
	
	void LateUpdate () {
		
		// Fade In or Out the Alpha of the Particles
	    if (fadeInParticles)
	    {
	        // At 5 per second, a full fade takes 0.2 s. At 60 fps, each frame adds about 0.083.
	        particleAlpha = Mathf.Min(1, particleAlpha + (5 * Time.deltaTime));

	        foreach (ParticleSystem ps in particleSystems)
	        {
	            if (changeRendererColor == false)
	            {
	                var parts = new ParticleSystem.Particle[ps.particleCount];
	                ps.GetParticles(parts);
	                for (int i = 0; i < parts.Length; i++)
	                {
	                    // This replaces each particle's RGB with white, so any tint set by the
	                    // system is lost while fading.
	                    parts[i].color = new Color(1, 1, 1, particleAlpha);
	                }
	                ps.SetParticles(parts, parts.Length);
	            }
	            else
	            {
                    if (colorName != string.Empty)
                    {
                        // Renderer.material gives this renderer its own material instance, so the
                        // shared material asset isn't changed.
                        Color c = ps.GetComponent<Renderer>().material.GetColor(colorName);
                        ps.GetComponent<Renderer>().material.SetColor(colorName, new Color(c.r, c.g, c.b, particleAlpha));
                    }
	            }
	        }
	    }
	    else
	    {
	        // Fading out continues after Stop, so particles still alive fade away instead of
	        // vanishing.
	        particleAlpha = Mathf.Max(0, particleAlpha - (5 * Time.deltaTime));

            foreach (ParticleSystem ps in particleSystems)
            {
                if (changeRendererColor == false)
                {
                    var parts = new ParticleSystem.Particle[ps.particleCount];
                    ps.GetParticles(parts);
                    for (int i = 0; i < parts.Length; i++)
                    {
                        parts[i].color = new Color(1, 1, 1, particleAlpha);
                    }
                    ps.SetParticles(parts, parts.Length);
                }
                else
                {
                    if (colorName != string.Empty)
                    {
                        Color c = ps.GetComponent<Renderer>().material.GetColor(colorName);
                        ps.GetComponent<Renderer>().material.SetColor(colorName, new Color(c.r, c.g, c.b, particleAlpha));
                    }
                }
            }
	    }
	}
}
