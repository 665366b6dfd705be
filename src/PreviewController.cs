/*
 * Runs the animated level-preview carousel over a set of SelectorButtons, using the first three
 * PreviewElement children as left, centre and right slots. Swipes and left/right input only set
 * changeValue. Update applies it through SelectButton when enabled and not animating, which fills
 * a side slot and plays an in-animation. When that animation state exits,
 * PreviewControllerBehavior calls OnAnimationEnd, which copies the sprite into the centre and
 * clears animating.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Preview controller. Since we're using an animation to display "Level names"
/// this script was needed to change text based on a counter value, that's played by the animation.
/// </summary>

[RequireComponent(typeof(Animator))]
public class PreviewController : MonoBehaviour {

	public EventSystem eventSystem;

	InputIntervalManager intervalManager;
	Animator animator;
	SelectorButton[] buttons;
	PreviewElement[] previews;

	public MenuAudio menuAudio;

	int counter = 0;
	bool animating = false;

	bool _IsEnabled = false;
	public bool IsEnabled
	{
		get {
			return _IsEnabled;
		}
		set {
			_IsEnabled = value;
		}
	}

	bool _IsActive =false ;
	public bool IsActive{
		get{
			return _IsActive;
		}
		set{
			// Child 0 is shown for an enabled active controller and child 1 for a disabled one;
			// setting inactive hides both.
			if (value == true){
				if(IsEnabled){
					transform.GetChild(0).gameObject.SetActive(true);
					transform.GetChild(1).gameObject.SetActive(false);
				}
				else{
					transform.GetChild(0).gameObject.SetActive(false);
					transform.GetChild(1).gameObject.SetActive(true);
				}

			}
			else{
				transform.GetChild(0).gameObject.SetActive(false);
				transform.GetChild(1).gameObject.SetActive(false);
			}

			_IsActive = value;
		}
	}

	public SelectorButton GetSelectedButton()
	{
		// Returns null whenever inactive or disabled, so callers must check the result.
		if (IsActive && IsEnabled) {
			return buttons [counter];
		}
		return null;
	}

	void SetButtonAnimation(int c)
	{
		for(int i =0 ; i< buttons.Length; i++)
		{
			if (i != c) {
				buttons[i].GetComponent<Animator>().Play("Normal");
			}
			else{
				buttons[i].GetComponent<Animator>().Play("Highlighted");
			}
		}
	}

	public void SelectButton(int c, bool ShouldPlaySound = false)
	{
		// Wraps around. With 5 buttons and counter 4, c = 5 sets counter 0 but still slides right;
		// from counter 0, c = -1 sets counter 4 and slides left. An equal c slides left.
		if (c > counter) {
			if (c > buttons.Length - 1) {
				counter = 0;
			} else {
				counter = c;
			}

			MoveRight (ShouldPlaySound);
		} else {
			if(c < 0)
			{
				counter = buttons.Length - 1;
			}
			else
			{
				counter = c;
			}

			MoveLeft (ShouldPlaySound);
		}

		SetButtonAnimation (counter);
	}

	public void OnSwipe(SwipeGesture.Info info)
	{
		SwipeGesture.Info.Direction dir = info.intention;

		if (dir != SwipeGesture.Info.Direction.None) {
			if(!animating)
			{
				if(dir == SwipeGesture.Info.Direction.Left){
					dir = SwipeGesture.Info.Direction.None;

					//Move previews to left.

					if(IsActive)
						changeValue = -1;

				}
				else if(dir == SwipeGesture.Info.Direction.Right){
					dir = SwipeGesture.Info.Direction.None;

					//Move previews to right.

					if(IsActive)
						changeValue = 1;
				}
			}
		}
	}

	void Awake()
	{
		animator = GetComponent<Animator> ();
		previews = GetComponentsInChildren<PreviewElement>();


		intervalManager = new InputIntervalManager();

		menuAudio = GetComponent<MenuAudio>();

		if (eventSystem == null) {
			eventSystem = FindObjectOfType<EventSystem>();
		}

		// The button's own LoadLevel decides playability, and its callbacks choose the select or
		// error sound.
		intervalManager.OnActionPressed = () => {
			if(IsEnabled){
				buttons[counter].LoadLevel(()=>{
					menuAudio.PlaySelectRaw();
				}, ()=>{
					menuAudio.PlayErrorRaw();

				});
			}
			else{
				menuAudio.PlayErrorRaw();
			}
		};
		
		intervalManager.OnLeftRightPressed = (float v) => {
			if(v== 0 )
			{
				return;
			}else if(v > 0)
			{
				changeValue = 1;
			}
			else
			{
				changeValue = -1;
			}
		};
	}
	
	public void SetPreviewControllerButtons(SelectorButton[] btns)
	{
		buttons = btns;
		
		// The centre preview starts on the first button's sprite; an empty array leaves it
		// untouched.
		if (buttons.Length > 0) {
			previews [1].sprite = buttons [0].levelSprite;
		}
	}

	public void MoveLeft(bool shouldPlaySound)
	{
		animating = true;

		// The incoming sprite goes into the left slot before the animation; the centre slot
		// changes only in OnAnimationEnd.
		previews [0].sprite = buttons [counter].levelSprite;

		animator.SetInteger ("counter", counter);
		animator.Play ("A_ui_previewLeftIn");

		if (!shouldPlaySound)
			return;
		
		menuAudio.PlayDownRaw ();
	}

	public void MoveRight(bool shouldPlaySound)
	{
		animating = true;

		previews [2].sprite = buttons [counter].levelSprite;

		animator.SetInteger ("counter", counter);
		animator.Play ("A_ui_previewRightIn");

		if (!shouldPlaySound)
			return;
		
		menuAudio.PlayUpRaw();
	}

	int changeValue = 0;

	void Update()
	{
		if (IsActive) {
			intervalManager.Update();
		}

		// changeValue is cleared every frame, so input arriving while animating or disabled is
		// dropped rather than queued.
		if (IsAllowedToChange()) {

			if (changeValue != 0) {
				SelectButton (counter + changeValue, true);
				UILockedNotification.Hide();
			}
		} else if(IsEnabled == false && changeValue != 0){
			menuAudio.PlayErrorRaw ();
		}

		changeValue = 0;

		// Forces every button back to Normal each frame while inactive or disabled.
		if(!IsEnabled || !IsActive){
			for(int i =0 ; i< buttons.Length; i++)
			{
				buttons[i].GetComponent<Animator>().Play("Normal");
			}
		}

	}

	bool IsAllowedToChange()
	{
		if (buttons == null)
			return false;

		if (!IsEnabled)
			return false;

		if (!animating) {
			return true;
		}
		return false;
	}

	public void OnAnimationEnd()
	{
		// Reads the counter stored when the slide started, so the centre sprite matches the
		// selection the animation showed.
		int val = animator.GetInteger ("counter");

		previews [1].sprite = buttons [val].levelSprite;

		animating = false;
	}

}
