using UnityEngine;

namespace ContentSlider {
  /// <summary>
  /// A rect of the slider that takes its size from sizeReference (or, without one, from its parent).
  /// </summary>
  [RequireComponent(typeof(RectTransform))]
  public class AxisElement : MonoBehaviour {
    [HideInInspector] public RectTransform sizeReference;
    [HideInInspector] public RectTransform parent;

    public RectTransform rectTransform {
      get { return (RectTransform)transform; }
    }

    public virtual void UpdateSize() {
      RectTransform reference = sizeReference != null ? sizeReference : parent;
      rectTransform.sizeDelta = reference.rect.size;
    }
  }
}
