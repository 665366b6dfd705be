using System;
using UnityEngine;

/// <summary>
/// Menu input from the engine's UI axes ("Horizontal", "Vertical", "Submit"; read directly, not
/// through the game's InputManager, which the menu turns off on opening and its EnableInput on
/// again after 0.5 s): a press fires at once and, while the axis is held, again every interval
/// seconds. None is taken while a menu page or the leave dialog is shown over it.
/// </summary>
public class InputIntervalManager
{
	public Action OnActionPressed;
	public Action<float> OnLeftRightPressed;
	public Action<float> OnUpDownPressed;

	public float interval = 0.3f;

	float nextLeftRight, nextUpDown;

	public void Update()
	{
		if (!UIMenu.inactive || !LeaveGame.inactive)
			return;

		if (Input.GetButtonDown ("Submit") && OnActionPressed != null)
		{
			OnActionPressed ();
		}

		nextLeftRight = Repeat (Input.GetAxisRaw ("Horizontal"), OnLeftRightPressed, nextLeftRight);
		nextUpDown = Repeat (Input.GetAxisRaw ("Vertical"), OnUpDownPressed, nextUpDown);
	}

	// Returns when the held axis fires next; a released axis fires at once when pressed again.
	float Repeat(float value, Action<float> pressed, float next)
	{
		if (value == 0f)
			return 0f;

		if (Time.unscaledTime < next)
			return next;

		if (pressed != null)
			pressed (value);

		return Time.unscaledTime + interval;
	}
}
