/*
 * Shows header text, either as a raw string or, with localization on, as the upper-cased
 * translation of keyPrefix plus the lowercased fragment. The fragment is kept in currentKey, so
 * enabling the object or a language change runs the lookup again. The language event is subscribed
 * only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections.Generic;

public class HeaderElement : MonoBehaviour {

	public Text textUIObject;

	public bool useLocalizationSystem = true;

	[SerializeField] string currentKey = string.Empty;

	public string text
	{
		get
		{
			return textUIObject.text;
		}
		set
		{
			Change(value);
		}
	}

	public string keyPrefix = "menu.selection.";

	void Awake()
	{
		if (textUIObject == null) {
			textUIObject = GetComponentInChildren<Text> ();
		}
	}

	public void StartUpHeader(string name)
	{
		text = name;
	}

	//If we're using the localization system, change text,
	//when language change occurs.
	void OnChange(Dictionary<string, string> languageValues)
	{
		Change (currentKey);
	}

	void Change(string keyFragment)
	{
		if (useLocalizationSystem) {
			currentKey = keyFragment;
			string key = keyPrefix + keyFragment.ToLower ();
			
			// A key with no translation leaves the previous text on screen.
			if (LanguageSystem.Instance.languageValues.ContainsKey (key)) {
				string s = LanguageSystem.Instance.languageValues [key];
				
				textUIObject.text = s.ToUpper ();
			} 
		} else
			textUIObject.text = keyFragment;
	}

	void OnEnable()
	{
		if (!useLocalizationSystem) {
			return;
		}

		LanguageSystem.Instance.OnChange += OnChange;
		Change (currentKey);
	}

	void OnDisable()
	{
		if (!useLocalizationSystem) {
			return;
		}
		
		if (LanguageSystem.Instance == null){
			return;
		}

		LanguageSystem.Instance.OnChange -= OnChange;
	}
}
