/*
 * Turns uGUI drag events into a pointer offset in the view rect's local space. Once the pointer
 * has moved far enough, it decides whether the drag is horizontal or vertical. Slider forwards
 * OnBeginDrag, OnDrag and OnEndDrag here, and only left-button events count. After recognition the
 * offset is measured from the point where the direction was fixed, with the other axis zeroed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandler {

  public Vector2           pointerDelta        = Vector2.zero;
  public DragType          dragMode;
  /// <summary>
  /// Local-space distance along either axis that the pointer must exceed before a direction is
  /// chosen.
  /// </summary>
  public float             dragIntentionThreshold = 20.0f;

  private bool             startDragRecognition;
  private Vector2          dragStartPosition;

  private RectTransform    viewRect;
  /// <summary>
  /// Last pointer position in screen pixels, updated on each accepted event.
  /// </summary>
  public Vector2           rawPosition;
  public Camera            camera;

  public DragHandler(
    RectTransform     viewRect
  , Camera            cam
  ) {
    this.viewRect        = viewRect;
    this.camera          = cam;
  }

  public bool OnBeginDrag (PointerEventData eventData) {
    if(eventData.button!=PointerEventData.InputButton.Left)
      return false;
    rawPosition = eventData.position;
    dragStartPosition = Vector2.zero;
    // The start point uses the camera that pressed, so later local deltas share its frame.
    RectTransformUtility.ScreenPointToLocalPointInRectangle(
        viewRect, eventData.position, eventData.pressEventCamera, out dragStartPosition);
    startDragRecognition = true;
    return true;
  }

  public bool CursorInBounds (Vector2 pos) {
    return RectTransformUtility.RectangleContainsScreenPoint(viewRect, pos, camera);
  }

  public bool OnDrag (PointerEventData eventData) {
    if(eventData.button != PointerEventData.InputButton.Left)
      return false;

    Vector2 localCursor;
    // Events whose position can't be mapped onto the rect's plane are ignored without changing
    // state.
    if(!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor))
      return false;


    pointerDelta = localCursor - dragStartPosition;
    rawPosition = eventData.position;

    // While recognizing, this returns false, so callers leave content in place until a direction
    // is set.
    if(startDragRecognition) {
      RecognizeDragIntention(eventData);
      return false;
    } else {
      if(dragMode == DragType.Horizontal) {
        pointerDelta = new Vector2(pointerDelta.x, 0.0f);
      } else if(dragMode == DragType.Vertical) {
        pointerDelta = new Vector2(0.0f, pointerDelta.y);
      }
      return true;
    }
  }

  public bool OnEndDrag(PointerEventData eventData) {
    if(eventData.button != PointerEventData.InputButton.Left)
      return false;

    rawPosition = eventData.position;
    // Returns dragMode to None; recognition is re-armed only by the next OnBeginDrag.
    dragMode    = DragType.None;

    return true;
  }

  /// <summary>
  /// With threshold 20, a delta of (25, -10) exceeds it horizontally and gives Horizontal. A delta
  /// of (15, 18) exceeds neither axis, so recognition waits for the next event. Ties go to
  /// Vertical. On success the start moves to the current pointer, so the first usable delta begins
  /// near zero.
  /// </summary>
  private void RecognizeDragIntention(PointerEventData eventData) {
    float horizontal = Mathf.Abs(pointerDelta.x);
    float vertical   = Mathf.Abs(pointerDelta.y);

    if(horizontal > dragIntentionThreshold ||
       vertical   > dragIntentionThreshold) {
      if(horizontal > vertical) {
        dragMode = DragType.Horizontal;
      } else {
        dragMode = DragType.Vertical;
      }

      dragStartPosition = Vector2.zero;
      RectTransformUtility.ScreenPointToLocalPointInRectangle(
        viewRect, eventData.position, eventData.pressEventCamera, out dragStartPosition);
      startDragRecognition = false;
    }
  }

  public enum DragType {
    None,
    Horizontal,
    Vertical,
  }
}
