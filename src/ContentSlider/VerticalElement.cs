using System.Collections.Generic;
using UnityEngine;

namespace ContentSlider {
  /// <summary>
  /// One chapter row: its rect on the vertical stage, the stage sliding its levels, the overlay
  /// shown while the chapter is locked, its header and its level indicators.
  /// </summary>
  public class VerticalElement {
    public RectTransform rectTransform;
    public Stage stage;
    public HorizontalElement inactiveElement;
    public HeaderBase header;
    public List<HorizontalElement> elements = new List<HorizontalElement>();
    public List<Indicator> indicators = new List<Indicator>();
    public bool inactive;

    public void SetInactive(bool value) {
      inactive = value;
      inactiveElement.Alpha = value ? 1f : 0f;
      header.SetInactive(value);
    }
  }
}
