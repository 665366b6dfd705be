/*
 * Scrolls one of several texture slots on this object's material. The shader property is chosen
 * from an enum once at Awake, and the two slider speeds are passed to AnimateTextureOffsetBase
 * every frame.
 */
using UnityEngine;

public class AnimateTextureOffsetAdvanced : MonoBehaviour
{
    AnimateTextureOffsetBase baseClass;

    public enum TextureType
    {
        Mask,
        Alpha,
        Base,
        Noise,
        AlphaNoise,
        NoiseMask
    }

    public TextureType textureType = TextureType.Base;

    [BetterRange(-10, 10)]
    public float speedX;
    [BetterRange(-10, 10)]
    public float speedY;

    void Awake()
    {
        baseClass = new AnimateTextureOffsetBase(
            transform.GetComponent<MeshRenderer>(),
            "_MainTex",
            10,
            new Vector2(),
            false
            );

        // Enum names map to property names: Base gives "_MainTex", NoiseMask gives "_NoiseMask",
        // and any other name, e.g. AlphaNoise, gives "_AlphaNoiseTex".
        switch (textureType)
        {
            case TextureType.Base:
                baseClass.shaderTexture = "_MainTex";
                break;
            case TextureType.NoiseMask:
                baseClass.shaderTexture = "_NoiseMask";
                break;
            default:
                baseClass.shaderTexture = "_" + textureType + "Tex";
                break;
        }

        baseClass.Awake();

    }

    void Update()
    {
        // The speed is set before baseClass.Update, so a slider change is used in the same frame.
        if (speedX != baseClass.speed.x || speedY != baseClass.speed.y)
            baseClass.speed = new Vector2(speedX, speedY);

        baseClass.Update();
    }
}
