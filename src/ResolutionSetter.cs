/*
 * Applies a screen resolution, by default the highest listed one, either on every call or only the
 * first time the game runs on this machine.
 */
using UnityEngine;

public static class ResolutionSetter
{
    public static bool checkOnlyOnFirstStart = true;
    private static string prefsKey = "InBetweenWasAlreadyStarted";

    public static void Set(System.Action SetResolution = null)
    {
        if (SetResolution == null)
            SetResolution = ByHighestAvailable;

        if (checkOnlyOnFirstStart)
        {
            int fistStart = PlayerPrefs.GetInt(prefsKey, 0);
            // 0 means the key was never written. Once it is set to 1, later calls skip resizing.
            if (fistStart == 0)
            {
                PlayerPrefs.SetInt(prefsKey, 1);
                SetResolution();
            }
        }
        else
        {
            SetResolution();
        }
    }

    public static void ByCurrent()
    {
        Resolution curRes = Screen.currentResolution;
        Screen.SetResolution(curRes.width, curRes.height, Screen.fullScreen);
    }

    public static void ByHighestAvailable()
    {
        Resolution[] resolutions = Screen.resolutions;
        // Screen.resolutions lists the lowest first, so the last entry is the largest. An empty
        // list throws here.
        Resolution highest = resolutions[resolutions.Length - 1];
        Screen.SetResolution(highest.width, highest.height, Screen.fullScreen);
    }
}
