namespace ContentSlider {
  /// <summary>
  /// The rect that moves to slide the elements it holds (chapters vertically, a chapter's levels
  /// horizontally).
  /// </summary>
  public class Stage : AxisElement {
  }
}
