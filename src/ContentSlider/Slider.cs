/*
 * Drives a draggable content slider. On Awake it builds an ElementManager, with a vertical Stage
 * and a Submit button, under the view rect, then lets the assigned SliderConstructor fill it. Each
 * frame it resizes the elements when the view rect changes, polls input through the constructor
 * and advances the manager with the shared DragHandler. Pointer drag events go first to the
 * DragHandler, which settles whether the drag is horizontal or vertical, and reach the
 * ElementManager only after that and while it isn't animating.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ContentSlider {
  public class Slider : SliderBase {

    // inspector fields
    [SerializeField]
    private Camera         eventCamera;
    [SerializeField]
    private RectTransform  submitButton;

    // private fields
    private DragHandler dragHandler;
    private Tracker<Rect> parentTracker;

    // MonoBehaviour properties
    [HideInInspector] public ElementManager elementManager;
    [SerializeField] SliderConstructor constructor;
    [SerializeField] MenuAudio menuAudio;
    private Stage fakeStage;

    protected override void Awake () {
      // Converts pointer positions into the view rect's local space, using the inspector camera
      // for bounds checks.
      dragHandler   = new DragHandler(viewRect, eventCamera);
      // Tracks the view rect's size, so Update calls UpdateSize only on frames where the rect has
      // changed.
      parentTracker = new Tracker<Rect>(() => { return viewRect.rect; });

      // Falls back to a MenuAudio on the same object when none is assigned in the inspector.
      if(menuAudio == null) {
        menuAudio = GetComponent<MenuAudio>();
      }

      elementManager               = SliderConstructor.CreateGameObject<ElementManager>(
                                       viewRect, viewRect);
      elementManager.menuAudio     = menuAudio;
      elementManager.verticalStage = SliderConstructor.CreateGameObject<Stage>(
                                       viewRect, viewRect);
      // The submit button is instantiated from the prefab and given a back-reference to the
      // manager.
      elementManager.submitButton  = SliderConstructor.CreateInstance(
                                       submitButton, viewRect).GetComponent<Submit>();
      elementManager.submitButton.elementManager = elementManager;


      // Construct runs after the manager and its children exist, since it receives this slider
      // with elementManager already set.
      constructor.Construct(this);
      elementManager.UpdateSize();
    }

    protected override void OnEnable () {
      base.OnEnable();
      constructor.UpdateValues(this);
    }

    bool startDrag = false;
    void Update () {
      if(parentTracker.HasChanged()) {
        elementManager.UpdateSize();
      }

      constructor.UpdateInput(this);
      elementManager.UpdateManager(dragHandler);
    }

    public override void OnBeginDrag(PointerEventData eventData) {
      dragHandler.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData) {
      // Elements move only once DragHandler has recognized a direction. The first accepted call
      // begins the drag on the manager and later calls continue it. Events that arrive while the
      // manager is animating are dropped.
      if(dragHandler.OnDrag(eventData) &&
         !elementManager.animating &&
         dragHandler.dragMode != DragHandler.DragType.None) {
        if(!startDrag) {
          startDrag = true;
          elementManager.OnBeginDrag(dragHandler);
        } else {
          elementManager.OnDrag(dragHandler);
        }
      }
    }

    public override void OnEndDrag(PointerEventData eventData) {
      // Reset even for non-left buttons, so the next accepted OnDrag begins a new drag.
      startDrag = false;
      if(dragHandler.OnEndDrag(eventData) &&
         !elementManager.animating) {
        elementManager.OnEndDrag();
      }
    }
  }
}
