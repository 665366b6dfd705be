/*
 * Sets a chapter header's text from its active or inactive value, either as raw text or as an
 * upper-cased localized string. It reapplies the text whenever the language system reports a
 * change.
 */
using ContentSlider;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Header : HeaderBase
{
    public bool useLocalizationSystem = true;
    public string keyPrefix = "menu.selection.";

    protected override void Awake()
	{
		base.Awake ();
	}

    private void OnChange(Dictionary<string, string> languageValues)
    {
        if (m_active)
        {
            Change(activeTextValue);
        }
        else
        {
            Change(inactiveTextValue);
        }
    }

    private void Change(string keyFragment)
    {
        if (useLocalizationSystem == true)
        {
            // For the fragment "Chapter" the key is menu.selection.chapter. If the key is missing
            // from the language table, the text is left unchanged.
            string key = keyPrefix + keyFragment.ToLower();
            if (LanguageSystem.Instance.languageValues.ContainsKey(key))
            {
                string value = LanguageSystem.Instance.languageValues[key];
                text.text = value.ToUpper();
            }
        }
        else
        {
            text.text = keyFragment;
        }
    }

	public override void SetInactive (bool value)
	{
        // The flag is inverted, so SetInactive(true) shows the inactive text.
        m_active = !value;

		if (m_active) 
        {            
            Change(activeTextValue);
        }
		else 
        {
            Change(inactiveTextValue);
        }
	}

    private void OnEnable()
    {
        if (useLocalizationSystem == false)
            return;

        LanguageSystem.Instance.OnChange += OnChange;
    }

    private void OnDisable()
    {
        if (useLocalizationSystem == false)
            return;

        // The language system may already be null when this component is disabled; unsubscribing
        // is skipped then.
        if (LanguageSystem.Instance == null)
            return;

        LanguageSystem.Instance.OnChange -= OnChange;
    }
}
