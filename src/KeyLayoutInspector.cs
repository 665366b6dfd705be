/*
 * Holds the active keyboard layout in static state and persists the chosen layout type's name in
 * PlayerPrefs under one key. Reading current runs Initialize, which only does work while no layout
 * is held: with nothing saved it picks a default from the system language, otherwise it restores
 * the saved type, falling back to Standard when the saved name matches no entry in
 * KeyLayoutData.layouts.
 */
using System.Collections.Generic;
using UnityEngine;

public static class KeyLayoutInspector
{
	public static bool isInitialized = false;

	private const string layoutPrefsKey = "InBetween_KeyLayout";
	public static KeyLayout current
	{
		get
		{
			Initialize();
			return _current;
		}
	}
	private static KeyLayout _current;

	public static KeyLayoutData.Types currentType = KeyLayoutData.Types.Standard;

	public static void Initialize()
	{
		if (_current != null) return;

		string prefString = GetString();

		if (prefString == null) // First time load
		{
			if (Application.systemLanguage == SystemLanguage.French) // AZERTY for default language French
				ChangeCurrentLayout(KeyLayoutData.Types.AZERTY);
			else
				ChangeCurrentLayout(KeyLayoutData.Types.Standard);
		}
		else
		{
			bool type_exist = false;
			foreach (KeyValuePair<KeyLayoutData.Types, KeyLayout> pair in KeyLayoutData.layouts)
			{
				if (prefString == pair.Key.ToString())
				{
					ChangeCurrentLayout(pair.Key);
					type_exist = true;
					break;
				}
			}

			if (!type_exist)
				ChangeCurrentLayout(KeyLayoutData.Types.Standard);
		}

		isInitialized = true;
	}
	public static void ChangeCurrentLayout(KeyLayoutData.Types type)
	{
		_current = KeyLayoutData.layouts[type];
		currentType = type;

		SetString(type.ToString());
	}

	public static void SetString(string value)
	{
		PlayerPrefs.SetString(layoutPrefsKey, value);
	}
	/// <summary>
	/// PlayerPrefs hands back def when the key is absent, so the null default is how Initialize
	/// detects a first load.
	/// </summary>
	public static string GetString(string def = null)
	{
		return PlayerPrefs.GetString(layoutPrefsKey, def);
	}
}
