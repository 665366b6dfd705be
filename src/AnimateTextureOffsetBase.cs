/*
 * Works out a wrapped texture offset from elapsed time and sends it to a material through a
 * delegate chosen at construction, so callers only set speed and call Update.
 */
using UnityEngine;

public class AnimateTextureOffsetBase
{
    public float normalize;
    public Vector2 speed;
    public string shaderTexture;
    
    System.Action<string, Vector2> OnUpdate;

    Vector2 offset = Vector2.zero;

    public AnimateTextureOffsetBase(Renderer renderer, string shaderTexture = "_MainTex", float normalize = 10, Vector2 speed = default(Vector2), bool useSharedMaterial = false)
    {
        this.shaderTexture = shaderTexture;
        this.normalize = normalize;
        this.speed = speed;
        // renderer.material gives this renderer its own material instance, while sharedMaterial
        // changes the asset for every renderer that uses it.
        if (!useSharedMaterial)
            OnUpdate = (shaderTex, offset) => renderer.material.SetTextureOffset(shaderTex, offset);
        else
            OnUpdate = (shaderTex, offset) => renderer.sharedMaterial.SetTextureOffset(shaderTex, offset);
    }

    public AnimateTextureOffsetBase(Material material, string shaderTexture = "_MainTex", float normalize = 10, Vector2 speed = default(Vector2))
    {
        this.shaderTexture = shaderTexture;
        this.normalize = normalize;
        this.speed = speed;
        OnUpdate = (shaderTex, offset) => material.SetTextureOffset(shaderTex, offset);
    }

    public void Awake()
    {
        // Empty names and names containing a space fall back to "_MainTex".
        if (string.IsNullOrEmpty(shaderTexture) || shaderTexture.Contains(" "))
            shaderTexture = "_MainTex";
    }

    public void Update()
    {
        // The offset is recomputed from total time rather than added up, so a speed change jumps
        // straight to where that speed would be. For example, time 25, speed 0.5 and normalize 10
        // give 1.25, which wraps to 0.25 and is kept to four decimals.
        offset.x = Mathf.Round((Time.time * speed.x / normalize % 1) * 10000) / 10000f;
        offset.y = Mathf.Round((Time.time * speed.y / normalize % 1) * 10000) / 10000f;

        OnUpdate(shaderTexture, offset);
    }
}
