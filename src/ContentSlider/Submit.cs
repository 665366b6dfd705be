using UnityEngine;

namespace ContentSlider {
  /// <summary>
  /// The slider's play button: a click loads the level in view.
  /// </summary>
  [RequireComponent(typeof(UnityEngine.UI.Button))]
  public class Submit : MonoBehaviour {
    [HideInInspector] public ElementManager elementManager;

    void Awake() {
      GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => elementManager.LoadCurrentLevel());
    }
  }
}
