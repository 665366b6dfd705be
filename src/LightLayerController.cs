/*
 * Tints a shadow layer and a sky layer by a daylight level computed from the clock's hour and
 * minute. As daylight rises it fades the listed lights in and the listed mesh renderers out,
 * relative to the alpha each had at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightLayerController : MonoBehaviour {

    public GameObject shadowLayer;
    public GameObject skyLayer;
    public GameObject[] gameobjects;

    public ClockAnimatior clock;

    private List<Light2D> lights;
    private List<MeshRenderer> renderers;
    private List<float> lightsStartAlphaValues;
    private List<float> renderersStartAlphaValues;

    void Start()
    {
        lights = new List<Light2D>();
        lightsStartAlphaValues = new List<float>();
        renderers = new List<MeshRenderer>();
        renderersStartAlphaValues = new List<float>();
        for (int i = 0; i < gameobjects.Length; i++)
        {
            // An object with both a Light2D and a MeshRenderer is treated only as a light, and
            // objects with neither are ignored.
            if (gameobjects[i] && gameobjects[i].GetComponent<Light2D>())
            {
                Light2D light = gameobjects[i].GetComponent<Light2D>();
                lights.Add(light);
                lightsStartAlphaValues.Add(light.lightColor.a);
            }
            else if (gameobjects[i] && gameobjects[i].GetComponent<MeshRenderer>())
            {
                MeshRenderer renderer = gameobjects[i].GetComponent<MeshRenderer>();
                renderers.Add(renderer);
                renderersStartAlphaValues.Add(renderer.material.color.a);
            }
        }
    }

    void FixedUpdate()
    {
        float time = clock.date.Hour * 60 + clock.date.Minute;
        // Daylight is -0.25 + 1.25 times sin² of pi times the day fraction. That gives 1 at noon
        // (720 minutes) and 0.375 at 6:00. Before about 3:32 and after about 20:28 it is below 0
        // and clamped to 0.
        float light = -0.25f + 1.25f * Mathf.Pow(Mathf.Sin(time * Mathf.PI / (24 * 60)), 2);
        
        if (light < 0)
        {
            light = 0;
        }
        else if (light > 1) {
            light = 1;
        }
        
        // Maps daylight 0 to 1 onto a shadow brightness of about 0.29 to 1, so shadows never go
        // fully black.
        float light2 = 1 - (1 - light) / 1.4f;

        shadowLayer.GetComponent<Renderer>().material.color = new Color(light2, light2, light2);
        skyLayer.GetComponent<Renderer>().material.color = new Color(0.1f + light, 0.1f + light, 0.1f + light);

        for (int i = 0; i < lights.Count; i++)
        {
            // Lights use their start alpha times 0.1 + daylight, a tenth at night. Renderers use 1
            // minus that factor, so at night they keep 0.9 of their start alpha.
            lights[i].lightColor = new Color(lights[i].lightColor.r, lights[i].lightColor.g,
                lights[i].lightColor.b, lightsStartAlphaValues[i] * (0.1f + light));
        }
        for (int i = 0; i < renderers.Count; i++)
        {
            renderers[i].material.color = new Color(renderers[i].material.color.r, renderers[i].material.color.g,
                renderers[i].material.color.b, renderersStartAlphaValues[i] * (1 - (0.1f + light)));
        }
    }
}
