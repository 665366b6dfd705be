/// <summary>
/// Keeps one static flag, showSubtitles, which stays false until some code sets it.
/// </summary>
public static class SubtitlesCore
{
    public static bool showSubtitles;
}
