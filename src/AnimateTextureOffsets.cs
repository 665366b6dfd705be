/*
 * Scrolls one texture property across every MeshRenderer on this object and its children, either
 * through one copied material or through the first renderer's shared asset.
 */
using UnityEngine;

public class AnimateTextureOffsets : MonoBehaviour
{
    AnimateTextureOffsetBase baseClass;

    public bool useSharedMaterial = false;

    public Vector2 speed = new Vector2(0, 0.5f);
    public string shaderTexture = "_MainTex";

    Material mat;

    void Start()
    {
        MeshRenderer[] renderers = transform.GetComponentsInChildren<MeshRenderer>();

        if (!useSharedMaterial)
        {
            foreach (var rend in renderers)
            {
                // Only the first renderer's material is copied. Every renderer then gets that same
                // copy, so one offset update moves all of them.
                if (mat == null)
                    mat = new Material(rend.material);

                rend.material = mat;
            }

            baseClass = new AnimateTextureOffsetBase(mat, shaderTexture);
        }
        else
        {
            // Only the first renderer's shared asset is animated. Other children move only if they
            // use that same asset.
            baseClass = new AnimateTextureOffsetBase(renderers[0], shaderTexture, 10, new Vector2(), true);
        }

        baseClass.Awake();
    }

    void Update()
    {
        if (speed != baseClass.speed)
            baseClass.speed = speed;

        baseClass.Update();
    }
}
