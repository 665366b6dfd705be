/*
 * Scrolls a texture property on this object's material at two slider speeds. The property name
 * sits in a hidden serialized field that is read once at Awake.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class AnimateTextureOffsetUltra : MonoBehaviour
{
    AnimateTextureOffsetBase baseClass;

    [BetterRange(-10, 10)]
    public float speedX;
    [BetterRange(-10, 10)]
    public float speedY;

    [HideInInspector]
    public string shaderTex = "_MainTex";

    void Awake()
    {

        baseClass = new AnimateTextureOffsetBase(
            transform.GetComponent<Renderer>(),
            shaderTex,
            10,
            new Vector2(),
            false
            );

        baseClass.Awake();

    }

    void Update()
    {
        // The speed is rebuilt only when a slider has changed, and before Update, so the new speed
        // is used in the same frame.
        if (speedX != baseClass.speed.x || speedY != baseClass.speed.y)
            baseClass.speed = new Vector2(speedX, speedY);

        baseClass.Update();
    }
}
