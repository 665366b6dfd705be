using UnityEngine;

/// <summary>
/// AnimateTiledTexture that can be stopped, played and set to a frame by hand. Changing the
/// animation keeps the playing state.
/// </summary>
public class AnimateTiledTextureAdvanced : AnimateTiledTexture
{
    /// <summary>
    /// First frame of the current animation.
    /// </summary>
    [HideInInspector]
    public int startIndex;

    public override void SetAnimation(string name)
    {
        base.SetAnimation(name);
        if (current != null)
            startIndex = current.startFrame;
    }

    public string GetAnimation()
    {
        return current != null ? current.name : string.Empty;
    }

    /// <summary>
    /// x is the last frame of the current animation, y the frame shown now.
    /// </summary>
    public Vector2 GetAnimationPosition()
    {
        return new Vector2(current != null ? current.endFrame : 0, frame);
    }

    public void Play()
    {
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    public bool Playing()
    {
        return playing;
    }

    public void GoTo(int index)
    {
        ShowFrame(index);
    }
}
