/*
 * Scrolls a texture on this object's MeshRenderer material at the inspector speed.
 * AnimateTextureOffsetBase does the offset math, and this component copies its speed into it every
 * frame.
 */
using UnityEngine;

public class AnimateTextureOffset : MonoBehaviour
{
    AnimateTextureOffsetBase baseClass;

    public Vector2 speed = new Vector2(0, 0.5f);
    public string shaderTexture = "_MainTex";

    void Awake()
    {
        // shaderTexture is read only here, so changing it in the inspector later has no effect.
        baseClass = new AnimateTextureOffsetBase(
            transform.GetComponent<MeshRenderer>(),
            shaderTexture,
            10,
            new Vector2(),
            false
            );

        baseClass.Awake();
    }

    void Update()
    {
        if (speed != baseClass.speed)
            baseClass.speed = speed;

        baseClass.Update();
    }
}
