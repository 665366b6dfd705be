/*
 * Sets and reads the color of whichever MeshRenderer, SpriteRenderer or UI Image the constructor
 * found, so callers can treat all three alike.
 */
using UnityEngine;
using UnityEngine.UI;

class ColorChanger
{
    MeshRenderer mRenderer;
    SpriteRenderer sRenderer;
    Image image;

	public ColorChanger(Component renderer, string colorType = "_Color")
    {
        // Types are compared exactly, so a subclass matches no branch. Every method then does
        // nothing and GetColor returns Color.clear. A null argument throws here.
        if (renderer.GetType() == typeof(MeshRenderer))
	        mRenderer = renderer as MeshRenderer;
        else if (renderer.GetType() == typeof(SpriteRenderer))
	        sRenderer = renderer as SpriteRenderer;
        else if (renderer.GetType() == typeof(CanvasRenderer))
            image = renderer.GetComponent<Image>();
	}

	public void SetColor(Color color)
    {
        // material gives the MeshRenderer its own material instance, so the shared asset is left
        // unchanged.
        if (mRenderer != null)
            mRenderer.material.color = color;
        else if (sRenderer != null)
            sRenderer.color = color;
        else if (image != null)
            image.color = color;
    }

    /// <summary>
    /// Changes only the alpha and keeps the current red, green and blue.
    /// </summary>
    public void SetColorA(float a)
    {
        if (mRenderer != null)
        {
            Color col = mRenderer.material.color;
            mRenderer.material.color = new Color(col.r, col.g, col.b, a);
        }
        else if (sRenderer != null)
        {
            Color col = sRenderer.color;
            sRenderer.color = new Color(col.r, col.g, col.b, a);
        }
        else if (image != null)
        {
            Color col = image.color;
            image.color = new Color(col.r, col.g, col.b, a);
        }
    }

    public Color GetColor()
    {
        if (mRenderer != null)
            return mRenderer.material.color;
        if (sRenderer != null)
            return sRenderer.color;
        if (image != null)
            return image.color;

        return Color.clear;
    }
}
