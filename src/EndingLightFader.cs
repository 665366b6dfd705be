using UnityEngine;

/// The light the ending's stages tint: moves the colour of its Light2D toward the target colour
/// over time.
public class EndingLightFader : MonoBehaviour
{
    public float fadeSpeed = 1.0f;

    Light2D _light;
    Color targetColor;

    void Awake()
    {
        _light = GetComponent<Light2D>();
        targetColor = _light.lightColor;
    }

    public void SetTargetColor(Color color)
    {
        targetColor = color;
    }

    void Update()
    {
        _light.lightColor = Color.Lerp(_light.lightColor, targetColor, Time.deltaTime * fadeSpeed);
    }
}
