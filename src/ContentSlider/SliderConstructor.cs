/*
 * Combines an abstract hook that configures a Slider with static helpers that create UI objects
 * anchored and pivoted at the parent's top-left corner. Slider calls Construct once in Awake,
 * UpdateValues on each enable and UpdateInput every frame, each time passing itself.
 */
using UnityEngine;

namespace ContentSlider {
  public abstract class SliderConstructor : MonoBehaviour {
    #region virtual methods
    public abstract void Construct     (Slider slider);
    public abstract void UpdateValues  (Slider slider);
    public abstract void UpdateInput   (Slider slider);
    #endregion

    #region Factory methods
    public static RectTransform CreateInstance(Transform prefab, Transform parent) {
      // Instantiate gameobject based on prefab and set the right parent.
      GameObject gameObject = Object.Instantiate(prefab.gameObject);
      // Passing false keeps the prefab's local layout values instead of preserving its world
      // position.
      gameObject.transform.SetParent(parent.transform, false);
      // Return the RectTransform of the instantiated gameObject.
      return gameObject.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Creates a new GameObject carrying component T, names it after T's full type name and parents
    /// it without changing its local values. A null sizeReference leaves the component's own
    /// default in place. A null parent leaves the object at the scene root and stores null in
    /// parent.
    /// </summary>
    public static T CreateGameObject<T>
      ( RectTransform parent = null
      , RectTransform sizeReference = null
      ) where T : AxisElement
    {
      T axisElement = new GameObject().AddComponent<T>();
      SetRectTransformTopLeft(axisElement.rectTransform);
      axisElement.name = typeof(T).ToString();
      if(sizeReference != null) {
        axisElement.sizeReference = sizeReference;
      }
      SetParent(axisElement.rectTransform, parent);
      axisElement.parent = parent;
      return axisElement;
    }

    public static RectTransform CreateGameObject
      ( RectTransform parent = null
      , string name = null
      ) {
      // AddComponent<RectTransform> replaces the plain Transform a new GameObject starts with.
      RectTransform rectElement = new GameObject()
                                  .AddComponent<RectTransform>();
      SetRectTransformTopLeft(rectElement);
      SetParent(rectElement, parent);
      if(name != null) rectElement.name = name;
      return rectElement;
    }

    public static void SetParent( RectTransform rectTransform
                         , RectTransform parent = null
                         ) {
      if(parent != null) {
        rectTransform.transform.SetParent(parent.transform, false);
      }
    }
    #endregion

    /// <summary>
    /// Anchors and pivot of (0,1) put the origin at the parent's top-left, so x grows to the right
    /// and a downward offset needs a negative y.
    /// </summary>
    private static void SetRectTransformTopLeft(RectTransform rectTransform) {
      rectTransform.anchorMin = new Vector2(0.0f,1.0f);
      rectTransform.anchorMax = new Vector2(0.0f,1.0f);
      rectTransform.pivot     = new Vector2(0.0f,1.0f);
    }
  }
}
