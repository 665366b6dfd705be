/*
 * A UI button that, when clicked, asks the LanguageSystem singleton to switch to its languageCode;
 * at start it logs the native name of each language in that singleton's list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeLanguage : MonoBehaviour {

	public string languageCode;

	Button btn;

	private void Awake()
	{
		btn = transform.GetComponent<Button>();
		btn.onClick.AddListener(() =>
		{
			SmartLocalization.LanguageSystem.Instance.ChangeLanguage(languageCode);
		});
	}

	// Use this for initialization
	void Start () {
		List<SmartLocalization.SmartCultureInfo> languages = SmartLocalization.LanguageSystem.Instance.languages;
		foreach (SmartLocalization.SmartCultureInfo language in languages)
		{
			Debug.Log(language.nativeName);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
