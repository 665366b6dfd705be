/*
 * Shows as UI text the key the active layout maps keyCode to, hiding the text whenever that key
 * changes and fading it in over one second, no earlier than fadeDelay seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIKeyPresenter : MonoBehaviour
{
	public KeyCode keyCode;
	public float fadeDelay = 1f;

	private Text text;
	private float time;

	private bool triggered = false;

	private string key, _key;

	void Start ()
	{
		text = GetComponent<Text>();

		time = Time.time + fadeDelay;
	}

	void Update ()
	{
		key = KeyLayoutInspector.current.keys[keyCode].ToString();

		if (key != _key)
		{
			_key = key;
			
			if (key == "Comma") text.text = ",";
			else text.text = key.ToUpper();

			text.canvasRenderer.SetAlpha(0);
			triggered = false;
		}

		if (Time.time > time && !triggered)
		{
			triggered = true;
			text.CrossFadeAlpha(1, 1f, false);
		}
	}
}
