using UnityEngine;
using UnityEngine.UI;
using System;

/// Static class providing a camera fade effect, for scene transitions and the like. The fade will
/// persist across scenes and will make itself immortal via `DontDestroyOnLoad` and its own
/// singleton pattern.
/// This uses a Canvas with its Render Mode set to Screen Space - Overlay to ensure the fader is
/// drawn unobstructed on top of other cameras. The overlay canvas is parented to the fader object,
/// which persists across scene transitions.
public class CameraFade : MonoBehaviour
{
    #region Fields ================================================================================

    /// The singleton instance.
    private static CameraFade instance = null;

    /// <summary>
    /// All fade state is static, so only one fade exists at a time. A new Fade call replaces the
    /// pending one, including its callback.
    /// </summary>
    private static Color fadeColor;
    private static float targetAlpha;
    private static float fadeSpeed;
    private static float fadeDelay;
    private static float fadeRetain;
    private static Action completionCallback;

    private static Image fadeImage;

    #endregion Fields

    #region =============================================================== Initialization Methods ===

    /// <summary>
    /// Creates the fader canvas and its Image on first use.
    /// </summary>
    private static void Initialize ()
    {
        // The canvas prefab is instantiated only once and kept across scene loads.
        if (instance == null)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/CameraFadeCanvas")) as GameObject;
            fadeImage = go.GetComponentInChildren<Image>();
            DontDestroyOnLoad(go);

            // The component added here is what drives fades through its Update.
            instance = go.AddComponent<CameraFade>();
        }
    }

    #endregion Initialization Methods

    #region ============================================================== Update/Render Methods ===

    /// <summary>
    /// Update is the workhorse, fading the screen according the the given property values.
    /// </summary>
    private void Update ()
    {
        // The phases run in a fixed order: wait for the delay, fade, hold for the retain time,
        // then disable and call back.
        if (fadeDelay > 0f)
        {
            fadeDelay -= Time.deltaTime;
        }
        else if (!Mathf.Approximately(fadeColor.a, targetAlpha))
        {
            fadeColor.a = Mathf.MoveTowards(fadeColor.a, targetAlpha, fadeSpeed * Time.deltaTime);
            // The image is only written during the fade step. During the delay it keeps whatever
            // colour was last shown.
            fadeImage.color = fadeColor;
        }
        else if (fadeRetain > 0f)
        {
            fadeRetain -= Time.deltaTime;
        }
        else
        {
            // The component is disabled before the callback runs, so a callback that starts a new
            // fade re-enables it and is not switched off.
            enabled = false;

            if (completionCallback != null)
            {
                completionCallback();
            }
        }
    }

    #endregion Update/Render Methods

    #region ======================================================================= Fade Methods ===

    /// <summary>
    /// Fade from a color to transparent, retaining the final color on-screen.
    /// </summary>
    /// <param name="delay">The length of time to retain another color on-screen before fading.</param>
    /// <param name="duration">The length of the fade effect, in seconds. The fade speed is calculated to be the fade distance over this duration.</param>
    /// <param name="retain">The length of time to retain the final transparent color on-screen after fading.</param>
    /// <param name="color">The Color to fade from.</param>
    /// <param name="callback">A method to call when the fade has completed, and after the retained length of time has passed. This is usefull for killing the fader object after it is no longer needed.</param>
    /// <returns>Void</returns>
    public static void FadeIn (float delay, float duration, float retain, Color color, Action callback = null)
    {
        Fade(true, delay, duration, retain, color, callback);
    }

    /// <summary>
    /// Fade from transparent to a color, retaining the final color on-screen.
    /// </summary>
    /// <param name="delay">The length of time to retain another color on-screen before fading.</param>
    /// <param name="duration">The length of the fade effect, in seconds. The fade speed is calculated to be the fade distance over this duration.</param>
    /// <param name="retain">The length of time to retain the final color on-screen after fading.</param>
    /// <param name="color">The Color to fade to.</param>
    /// <param name="callback">A method to call when the fade has completed, and after the retained length of time has passed. This is usefull for killing the fader object after it is no longer needed.</param>
    /// <returns>Void</returns>
    public static void FadeOut (float delay, float duration, float retain, Color color, Action callback = null)
    {
        Fade(false, delay, duration, retain, color, callback);
    }

    /// <summary>
    /// After a delay, fade to a Color from transparent or from a color to transparent over a set
    /// duration, retaining the final color on-screen for another set duration.
    /// </summary>
    /// <param name="fadeIn">Fade from the color to transparent (true) or from transparent to the color (false)?</param>
    /// <param name="delay">The length of time to wait to start fading.</param>
    /// <param name="duration">The length of the fade effect, in seconds. The fade speed is calculated to be the fade distance over this duration.</param>
    /// <param name="retain">The length of time to retain the final color on-screen after fading.</param>
    /// <param name="color">The Color to fade to.</param>
    /// <param name="callback">A method to call when the fade has completed, and after the retained length of time has passed. This is usefull for killing the fader object after it is no longer needed.</param>
    /// <returns>Void</returns>
    private static void Fade (bool fadeIn, float delay, float duration, float retain, Color color,
        Action callback)
    {
        Initialize();

        fadeColor = color;
        // Fading in starts opaque and targets alpha 0; fading out starts transparent and targets
        // alpha 1.
        fadeColor.a = fadeIn ? 1f : 0f;
        targetAlpha = 1f - fadeColor.a;
        // Speed is in alpha per second over the full 0 to 1 range. For example, a duration of 0.5
        // gives 2 per second. A duration of 0 gives an infinite speed, so the fade completes on
        // its first step.
        fadeSpeed = 1f / duration;
        fadeDelay = delay;
        fadeRetain = retain;
        completionCallback = callback;

        instance.enabled = true;
    }


    /// create the camera fade if needed, and set its current color without any fading


    public static void SetScreenColor(Color color)
    {
        Initialize();
        // fadeColor is left unchanged, so a running fade overwrites this colour on its next fade
        // step.
        fadeImage.color = color;
    }

    #endregion Fade Methods
}
