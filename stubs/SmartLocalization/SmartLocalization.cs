// Stand-in for the SmartLocalization plug-in: LanguageManager reads the language files under Resources/SmartLocalizationLanguage/
// (Languages.json lists the supported cultures, Language.<code>.json holds one language's key/value texts).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;
    }

    public class LanguageManager : MonoBehaviour
    {
        const string folder = "SmartLocalizationLanguage";
        const string defaultLanguage = "en";

        static LanguageManager instance;

        public ChangeLanguageEventHandler OnChangeLanguage;

        List<SmartCultureInfo> cultures = new List<SmartCultureInfo>();
        Dictionary<string, string> textDatabase = new Dictionary<string, string>();
        SmartCultureInfo loadedCulture;

        public static bool HasInstance { get { return instance != null; } }

        public static LanguageManager Instance
        {
            get
            {
                Instantiate();
                return instance;
            }
        }

        public static void Instantiate()
        {
            if (instance != null) return;
            GameObject go = new GameObject("LanguageManager");
            instance = go.AddComponent<LanguageManager>();
            DontDestroyOnLoad(go);
        }

        void Awake()
        {
            instance = this;
            string file = Path.Combine(Resources.root, folder, "Languages.json");
            if (File.Exists(file))
                cultures = JsonSerializer.Deserialize<List<SmartCultureInfo>>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
            LoadLanguage(defaultLanguage);
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get { return loadedCulture; } }
        public Dictionary<string, string> RawTextDatabase { get { return textDatabase; } }
        public int NumberOfSupportedLanguages { get { return cultures.Count; } }
        public List<SmartCultureInfo> GetSupportedLanguages() { return cultures; }

        public SmartCultureInfo GetSupportedSystemLanguage()
        {
            return cultures.Find(c => c.englishName == Application.systemLanguage.ToString());
        }

        public void ChangeLanguage(string languageCode)
        {
            if (LoadLanguage(languageCode) && OnChangeLanguage != null)
                OnChangeLanguage(this);
        }

        bool LoadLanguage(string languageCode)
        {
            SmartCultureInfo culture = cultures.Find(c => c.languageCode == languageCode);
            if (culture == null)
            {
                Debug.LogError("Failed to load language: " + languageCode);
                return false;
            }
            string file = Path.Combine(Resources.root, folder, "Language." + languageCode + ".json");
            textDatabase = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
            loadedCulture = culture;
            return true;
        }
    }
}
