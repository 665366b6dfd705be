using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays named animations from a sprite sheet of columns x rows frames (numbered left to right,
/// top to bottom) by setting the texture scale and offset of the renderer's material, one frame
/// every 1 / framesPerSecond seconds. The first animation in the list plays from the start.
/// </summary>
public class AnimateTiledTexture : MonoBehaviour
{
    public enum Mode
    {
        loop,
        once
    }

    [System.Serializable]
    public class SpriteAnimation
    {
        public string name;
        public int startFrame;
        public int endFrame;
        public Mode mode;
    }

    public int columns = 1;
    public int rows = 1;
    public float framesPerSecond = 10;
    public string shaderTexture = "_MainTex";
    public List<SpriteAnimation> spriteAnimations = new List<SpriteAnimation>();

    protected SpriteAnimation current;
    protected int frame;
    protected bool playing = true;
    private float frameTime;

    protected virtual void Awake()
    {
        if (spriteAnimations.Count > 0)
            SetAnimation(spriteAnimations[0].name);
    }

    /// <summary>
    /// Shows the first frame of the named animation; it plays on if the texture is playing. The
    /// animation already set runs on, so it can be set again every step.
    /// </summary>
    public virtual void SetAnimation(string name)
    {
        SpriteAnimation animation = spriteAnimations.Find(a => a.name == name);
        if (animation == null)
        {
            Debug.LogWarning("No sprite animation named " + name);
            return;
        }
        if (animation == current)
            return;

        current = animation;
        frameTime = 0;
        ShowFrame(current.startFrame);
    }

    void Update()
    {
        if (!playing || current == null)
            return;

        frameTime += Time.deltaTime;
        while (frameTime >= 1 / framesPerSecond)
        {
            frameTime -= 1 / framesPerSecond;
            if (frame < current.endFrame)
                ShowFrame(frame + 1);
            else if (current.mode == Mode.loop)
                ShowFrame(current.startFrame);
        }
    }

    protected void ShowFrame(int index)
    {
        frame = index;
        Material material = GetComponent<Renderer>().material;
        material.SetTextureScale(shaderTexture, new Vector2(1f / columns, 1f / rows));
        material.SetTextureOffset(shaderTexture, new Vector2((float)(index % columns) / columns, 1 - (float)(index / columns + 1) / rows));
    }
}
