/*
 * Base for the slider that hooks into uGUI. It receives pointer drag callbacks as empty virtuals
 * for subclasses to override, and it registers itself for a canvas layout rebuild while enabled.
 * The Prelayout rebuild sets a flag recording that layout has been rebuilt. Disabling clears the
 * flag and unregisters.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ContentSlider {
  public abstract class SliderBase
    : UIBehaviour
    , ICanvasElement
    , IBeginDragHandler
    , IEndDragHandler
    , IDragHandler
    , IInitializePotentialDragHandler
  {
    // private fields
    RectTransform m_ViewRect;
    [System.NonSerialized]
    private bool m_HasRebuiltLayout = false;

    // public properties
    public RectTransform viewRect
    {
      // Resolved lazily from this object's transform; the cast throws if that transform isn't a
      // RectTransform.
      get {
        if (m_ViewRect == null)
          m_ViewRect = (RectTransform)transform;
        return m_ViewRect;
      }
    }

    public virtual void Rebuild (CanvasUpdate executing) {
      if (executing == CanvasUpdate.Prelayout) {
        m_HasRebuiltLayout = true;
      }
    }

    protected override void OnEnable () {
      base.OnEnable();
      CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
    }

    protected override void OnDisable() {
      CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
      m_HasRebuiltLayout = false;
      base.OnDisable();
    }

    public override bool IsActive() {
      return base.IsActive();
    }

    /// <summary>
    /// Forces a canvas update only when layout hasn't been rebuilt yet and no layout rebuild is
    /// already in progress.
    /// </summary>
    private void EnsureLayoutHasRebuilt() {
      if (!m_HasRebuiltLayout && !CanvasUpdateRegistry.IsRebuildingLayout())
        Canvas.ForceUpdateCanvases();
    }

    public virtual void OnEndDrag(PointerEventData eventData) {}

    public virtual void OnBeginDrag(PointerEventData eventData) {}

    public virtual void OnDrag(PointerEventData eventData) {}

    public virtual void OnInitializePotentialDrag(PointerEventData eventData) {}

    public void GraphicUpdateComplete() {}

    public void LayoutComplete() {}

    Transform ICanvasElement.transform {
      get { return transform; }
    }

    bool ICanvasElement.IsDestroyed() {
      return IsDestroyed();
    }
  }
}
