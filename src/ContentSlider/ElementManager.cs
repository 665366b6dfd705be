using System.Collections.Generic;
using UnityEngine;

namespace ContentSlider {
  /// <summary>
  /// The carousel: chapters stacked downwards on the vertical stage, each chapter's levels side by
  /// side on its own stage. The indices are the element in view, the target indices the one the
  /// stages slide to; every element is one view (sizeReference) large.
  /// </summary>
  public class ElementManager : AxisElement {
    [HideInInspector] public MenuAudio menuAudio;
    [HideInInspector] public Stage verticalStage;
    [HideInInspector] public Submit submitButton;

    [HideInInspector] public List<VerticalElement> verticalElements = new List<VerticalElement>();
    [HideInInspector] public List<Indicator> verticalIndicators = new List<Indicator>();

    [HideInInspector] public int verticalIndex, targetVerticalIndex;
    [HideInInspector] public int horizontalIndex, targetHorizontalIndex;
    [HideInInspector] public bool animating;

    /// <summary>Elements per second the stages slide.</summary>
    public float speed = 4f;
    /// <summary>Part of the view a drag has to cover to move on by one element.</summary>
    public float dragThreshold = 0.2f;

    // Stage positions in elements (the indices when at rest); the horizontal one moves the row in view.
    private float verticalPosition, horizontalPosition;
    private bool dragging;
    private DragHandler.DragType dragMode;
    private Vector2 dragDelta;

    #region Construction
    public void AddVerticalElement(int index, RectTransform prefab, bool active, HorizontalElement element,
                                   HeaderBase header, RectTransform backgroundPrefab, Stage maskStagePrefab) {
      VerticalElement vElement = new VerticalElement();
      vElement.rectTransform = SliderConstructor.CreateInstance(prefab, verticalStage.rectTransform);
      SliderConstructor.CreateInstance(backgroundPrefab, vElement.rectTransform);
      vElement.stage = SliderConstructor.CreateInstance(maskStagePrefab.transform, vElement.rectTransform).GetComponent<Stage>();
      vElement.stage.parent = vElement.rectTransform;
      vElement.stage.sizeReference = sizeReference;

      element.transform.SetParent(vElement.rectTransform, false);
      element.parent = vElement.rectTransform;
      vElement.inactiveElement = element;
      header.transform.SetParent(vElement.rectTransform, false);
      vElement.header = header;
      vElement.SetInactive(!active);

      verticalElements.Insert(index, vElement);
    }

    public void Add(int verticalIndex, HorizontalElement element) {
      VerticalElement vElement = verticalElements[verticalIndex];
      element.transform.SetParent(vElement.stage.rectTransform, false);
      element.parent = vElement.stage.rectTransform;
      vElement.elements.Add(element);
    }

    public void AddVerticalIndicator(int index, Indicator indicator, RectTransform container) {
      indicator.elementManager = this;
      indicator.index = index;
      indicator.transform.SetParent(container, false);
      verticalIndicators.Insert(index, indicator);
    }

    public void AddHorizontalIndicator(int verticalIndex, Indicator indicator) {
      VerticalElement vElement = verticalElements[verticalIndex];
      indicator.elementManager = this;
      indicator.index = vElement.indicators.Count;
      indicator.transform.SetParent(vElement.rectTransform, false);
      vElement.indicators.Add(indicator);
    }
    #endregion

    #region Navigation
    public void NextHorizontal() { SetHorizontalIndex(targetHorizontalIndex + 1); }
    public void PrevHorizontal() { SetHorizontalIndex(targetHorizontalIndex - 1); }
    public void NextVertical()   { SetVerticalIndex(targetVerticalIndex + 1); }
    public void PrevVertical()   { SetVerticalIndex(targetVerticalIndex - 1); }

    /// <summary>
    /// Slides to another chapter, back at its first level, and hides the locked notice; past either
    /// end only the error sound plays.
    /// </summary>
    public void SetVerticalIndex(int index) {
      if(index < 0 || index >= verticalElements.Count) {
        menuAudio.PlayErrorRaw();
        return;
      }
      if(index == targetVerticalIndex) {
        return;
      }
      if(index > targetVerticalIndex) {
        menuAudio.PlayDownRaw();
      } else {
        menuAudio.PlayUpRaw();
      }
      targetVerticalIndex   = index;
      targetHorizontalIndex = 0;
      UILockedNotification.Hide();
    }

    /// <summary>
    /// Slides to another level of the chapter in view and hides the locked notice; past either end
    /// only the error sound plays.
    /// </summary>
    public void SetHorizontalIndex(int index) {
      if(index < 0 || index >= verticalElements[targetVerticalIndex].elements.Count) {
        menuAudio.PlayErrorRaw();
        return;
      }
      if(index == targetHorizontalIndex) {
        return;
      }
      if(index > targetHorizontalIndex) {
        menuAudio.PlayUpRaw();
      } else {
        menuAudio.PlayDownRaw();
      }
      targetHorizontalIndex = index;
      UILockedNotification.Hide();
    }

    /// <summary>
    /// Loads the level chosen; in a locked chapter nothing loads and the error sound plays.
    /// </summary>
    public void LoadCurrentLevel() {
      VerticalElement vElement = verticalElements[targetVerticalIndex];
      if(vElement.inactive) {
        menuAudio.PlayErrorRaw();
        return;
      }
      LevelIndicator indicator = vElement.indicators[targetHorizontalIndex] as LevelIndicator;
      indicator.LoadLevel(menuAudio.PlaySelectRaw, menuAudio.PlayErrorRaw);
    }
    #endregion

    #region Dragging
    public void OnBeginDrag(DragHandler dragHandler) {
      dragging = true;
      dragMode = dragHandler.dragMode;
      OnDrag(dragHandler);
    }

    /// <summary>The stages follow the pointer along the drag's axis.</summary>
    public void OnDrag(DragHandler dragHandler) {
      dragDelta = dragHandler.pointerDelta;
      Vector2 size = sizeReference.rect.size;
      if(dragMode == DragHandler.DragType.Horizontal) {
        horizontalPosition = horizontalIndex - dragDelta.x / size.x;
      } else {
        verticalPosition = verticalIndex + dragDelta.y / size.y;
      }
      Layout();
    }

    /// <summary>
    /// A drag over dragThreshold of the view moves on by one element (leftwards to the next level,
    /// upwards to the next chapter); a shorter one slides back.
    /// </summary>
    public void OnEndDrag() {
      dragging = false;
      Vector2 size = sizeReference.rect.size;
      if(dragMode == DragHandler.DragType.Horizontal) {
        if(dragDelta.x < -dragThreshold * size.x) {
          NextHorizontal();
        } else if(dragDelta.x > dragThreshold * size.x) {
          PrevHorizontal();
        }
      } else {
        if(dragDelta.y > dragThreshold * size.y) {
          NextVertical();
        } else if(dragDelta.y < -dragThreshold * size.y) {
          PrevVertical();
        }
      }
    }
    #endregion

    #region Layout
    public override void UpdateSize() {
      base.UpdateSize();
      verticalStage.UpdateSize();
      foreach(VerticalElement vElement in verticalElements) {
        vElement.rectTransform.sizeDelta = sizeReference.rect.size;
        vElement.stage.UpdateSize();
        vElement.inactiveElement.UpdateSize();
        foreach(HorizontalElement element in vElement.elements) {
          element.UpdateSize();
        }
      }
      Layout();
    }

    /// <summary>Puts the stages at the indices at once and marks the indicators in view.</summary>
    public void UpdatePosition() {
      verticalPosition   = verticalIndex;
      horizontalPosition = horizontalIndex;
      animating          = false;
      Layout();
      UpdateIndicators();
    }

    /// <summary>
    /// Slides the stages towards the target indices; on arrival the element reached becomes the one
    /// in view.
    /// </summary>
    public void UpdateManager(DragHandler dragHandler) {
      if(dragging) {
        return;
      }
      // A chapter change first brings the row in view back to its first level.
      int rowTarget = targetVerticalIndex == verticalIndex ? targetHorizontalIndex : 0;
      float step = speed * Time.unscaledDeltaTime;
      horizontalPosition = Mathf.MoveTowards(horizontalPosition, rowTarget, step);
      verticalPosition   = Mathf.MoveTowards(verticalPosition, targetVerticalIndex, step);
      animating = verticalPosition != targetVerticalIndex || horizontalPosition != targetHorizontalIndex;

      if(verticalPosition == targetVerticalIndex && horizontalPosition == rowTarget &&
         (verticalIndex != targetVerticalIndex || horizontalIndex != rowTarget)) {
        verticalIndex   = targetVerticalIndex;
        horizontalIndex = rowTarget;
        UpdateIndicators();
      }
      Layout();
    }

    private void Layout() {
      Vector2 size = sizeReference.rect.size;
      verticalStage.rectTransform.anchoredPosition = new Vector2(0f, verticalPosition * size.y);
      for(int i = 0; i < verticalElements.Count; i++) {
        VerticalElement vElement = verticalElements[i];
        float position = i == verticalIndex ? horizontalPosition : 0f;
        vElement.rectTransform.anchoredPosition = new Vector2(0f, -i * size.y);
        vElement.stage.rectTransform.anchoredPosition = new Vector2(-position * size.x, 0f);
        for(int j = 0; j < vElement.elements.Count; j++) {
          vElement.elements[j].rectTransform.anchoredPosition = new Vector2(j * size.x, 0f);
          vElement.elements[j].Alpha = Mathf.Clamp01(1f - Mathf.Abs(j - position));
        }
      }
    }

    private void UpdateIndicators() {
      for(int i = 0; i < verticalElements.Count; i++) {
        verticalIndicators[i].M_SetActive(i == verticalIndex);
        List<Indicator> indicators = verticalElements[i].indicators;
        for(int j = 0; j < indicators.Count; j++) {
          indicators[j].M_SetActive(i == verticalIndex && j == horizontalIndex);
        }
      }
    }
    #endregion
  }
}
