using UnityEngine;

public class ColorChangerTest : MonoBehaviour
{
    public Renderer r;
    public Color color;

    ColorChanger cc;

    /// <summary>
    /// Falls back to this object's Renderer when none is assigned in the inspector.
    /// A UI object has no Renderer, so its CanvasRenderer is used.
    /// </summary>
    void Awake()
    {
        if (r == null) r = GetComponent<Renderer>();
        cc = r != null ? new ColorChanger(r) : new ColorChanger(GetComponent<CanvasRenderer>());
    }

    void Update()
    {
        // Reapplies the colour every frame so inspector edits show up at once.
        cc.SetColor(color);
    }
}
