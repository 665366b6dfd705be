using UnityEngine;

namespace ContentSlider {
  /// <summary>
  /// One page of a chapter row; Alpha fades it through its CanvasGroup.
  /// </summary>
  [RequireComponent(typeof(CanvasGroup))]
  public class HorizontalElement : AxisElement {
    public float Alpha {
      get { return GetComponent<CanvasGroup>().alpha; }
      set { GetComponent<CanvasGroup>().alpha = value; }
    }
  }
}
