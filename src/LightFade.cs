using UnityEngine;
using System;

/// Static class providing a light fade for the scene: a flash of light that fades in and out
/// again. It is the counterpart of CameraFade and drives the same overlay, in white: fading the
/// light in brings the white up, fading it out takes it away.
public static class LightFade
{
    private static readonly Color lightColor = Color.white;

    /// Fade from transparent to the light's colour, retaining it on-screen, then call back.
    public static void FadeIn(float delay, float duration, float retain, Action callback = null)
    {
        CameraFade.FadeOut(delay, duration, retain, lightColor, callback);
    }

    /// Fade from the light's colour to transparent, then call back.
    public static void FadeOut(float delay, float duration, float retain, Action callback = null)
    {
        CameraFade.FadeIn(delay, duration, retain, lightColor, callback);
    }
}
