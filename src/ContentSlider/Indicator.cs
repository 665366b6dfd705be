using UnityEngine;

namespace ContentSlider {
  /// <summary>
  /// A clickable marker of one element; the element manager sets elementManager and index when it
  /// adds the indicator and marks the one in view active.
  /// </summary>
  public class Indicator : MonoBehaviour {
    [HideInInspector] public ElementManager elementManager;
    [HideInInspector] public int index;
    [HideInInspector] public bool isActive;

    public virtual void Awake() {
      GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Click);
    }

    public virtual void M_SetActive(bool active) {
      isActive = active;
    }

    public virtual void Click() {
      elementManager.SetHorizontalIndex(index);
    }
  }
}
