/*
 * Keeps one persistent language system object that picks the starting language, remembers the
 * player's choice in PlayerPrefs and forwards language changes from LanguageManager to its own
 * OnChange listeners together with the new text database.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageSystem : MonoBehaviour
	{
		public delegate void ChangeEventHandler(Dictionary<string, string> languageValues);
		public Dictionary<string, string> languageValues;
		public List<SmartCultureInfo> languages;
		public ChangeEventHandler OnChange;

		private static LanguageSystem _instance;
		private static bool IsQuitting = false;
		private void OnApplicationQuit()
		{
			IsQuitting = true;
		}
		/// <summary>
		/// Creating through AddComponent runs Awake before the assignment, so Awake finds _instance
		/// still null and claims it; once the application is quitting no object is made and the
		/// getter returns whatever _instance holds.
		/// </summary>
		public static LanguageSystem Instance
		{
			get
			{
				if (_instance == null && !IsQuitting)
				{
					GameObject o = new GameObject();
					_instance = o.AddComponent<LanguageSystem>();
					DontDestroyOnLoad(_instance);
					o.name = "LanguageSystem";
				}

				return _instance;
			}
		}

		/// <summary>
		/// Does nothing while no LanguageManager exists; otherwise the code is saved at once, and
		/// Awake uses it on the next start.
		/// </summary>
		public void ChangeLanguage(string languageCode)
		{
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.ChangeLanguage(languageCode);
				PlayerPrefs.SetString("currentLanguageCode", languageCode);
				PlayerPrefs.Save();
			}
		}

		public SmartCultureInfo GetActiveLanguage()
		{
			if (!LanguageManager.HasInstance)
			{
				return null;
			}

			return LanguageManager.Instance.CurrentlyLoadedCulture;
		}

		void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
			}
			else if (_instance != this)
			{
				Debug.LogError("Found duplicate LanguageManagers! Removing one of them");
				Destroy(this);
				return;
			}

			// Order of choice: the saved code, else the code of the supported system language,
			// else no change at all.
			string languageCodeToUse = PlayerPrefs.GetString("currentLanguageCode", string.Empty);


			if (languageCodeToUse == string.Empty)
			{
				SmartCultureInfo systemLanguage = LanguageManager.Instance.GetSupportedSystemLanguage();
				if (systemLanguage != null)
				{
					languageCodeToUse = systemLanguage.languageCode;
				}
			}

			if (languageCodeToUse != string.Empty)
				LanguageManager.Instance.ChangeLanguage(languageCodeToUse);

			if (LanguageManager.Instance.NumberOfSupportedLanguages > 0)
			{
				languageValues = LanguageManager.Instance.RawTextDatabase;
				languages = LanguageManager.Instance.GetSupportedLanguages();
			}
			else
			{
				Debug.LogError("No languages are created!, Open the Smart Localization plugin at Window->Smart Localization and create your language!");
			}

			LanguageManager.Instance.OnChangeLanguage += new ChangeLanguageEventHandler(OnLanguageChanged);
		}

		void OnDestroy()
		{
			OnChange = null;
			if (LanguageManager.HasInstance)
			{
				// Removal with a new delegate works because delegates for the same method on the
				// same object compare equal.
				LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(OnLanguageChanged);
			}
		}

		void OnLanguageChanged(LanguageManager languageManager)
		{
			languageValues = languageManager.RawTextDatabase;
			if (OnChange != null)
				OnChange.Invoke(languageValues);
		}
	}
}
