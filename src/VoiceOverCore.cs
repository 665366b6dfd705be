using UnityEngine;

/// <summary>
/// Voice-over lines: files under Resources/VoiceOver, played on the AudioManager's voice channel.
/// </summary>
public static class VoiceOverCore
{
    static AudioClip currentClip;

    /// A local name belongs to the loaded level and is looked up as "<scene>_<name>".
    /// A missing file gives null.
    public static AudioClip LoadVoiceFile(string clipName, bool local)
    {
        if (local) clipName = Application.loadedLevelName + "_" + clipName;
        return AudioManager.Instance().LoadClip("VoiceOver/" + clipName);
    }

    /// A null clip (no file for this line) plays nothing and leaves the current line's length.
    public static void Play(string clipName, AudioClip clip)
    {
        if (clip == null) return;
        currentClip = clip;
        AudioManager.Instance().PlayVoice(clip);
    }

    public static float GetCurrentClipLength()
    {
        return currentClip != null ? currentClip.length : 0f;
    }
}
