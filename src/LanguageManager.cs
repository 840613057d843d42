/*
 * Loads one JSON string table per language from the inspector's text assets and serves localized
 * strings through static members, so any code can call GetText without a reference to the
 * component. Awake fills the shared dictionary and then runs Init, which restores the saved choice
 * or falls back to the device language; the static members assume this has happened. Setting
 * SelectedLanguage swaps the active table, saves its name under "systemLanguage" and raises
 * OnLanguageChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Globalization;
 
public class LanguageManager : MonoBehaviour
{
    public SystemLanguage defaultLanguage = SystemLanguage.English;
    /// <summary>
    /// Each asset's name must equal a SystemLanguage enum name such as "English", because lookups
    /// use the enum's ToString and other members parse the names back with Enum.Parse.
    /// </summary>
    public List<TextAsset> languages;

    public static LanguageChangedDelegate OnLanguageChanged;
    public delegate void LanguageChangedDelegate();

    private void Awake() {
        // The dictionary is static, so another instance's Awake replaces the whole set; two assets
        // with the same name make Add throw.
        _availableLanguages = new Dictionary<string, JSONObject>();
        for (int i = 0; i < languages.Count; i++) {
            TextAsset asset = languages[i];
            _availableLanguages.Add(asset.name, JSONObject.Create(asset.text));
        }
        Init(defaultLanguage);
    }

    private void Update() {

    }

    private static SystemLanguage _defaultLanguage = SystemLanguage.English;

    private static SystemLanguage _selectedLanguage;
    private static JSONObject _currentLanguageData;
    private static Dictionary<string, JSONObject> _availableLanguages;
    private static bool _initialized = false;

    /// <summary>
    /// Picks the first table, in dictionary order, whose name differs from the current one; with
    /// two languages this flips between them, and with one it does nothing.
    /// </summary>
    public static void ToggleLanguage() {
        foreach (KeyValuePair<string, JSONObject> keyValuePair in _availableLanguages) {
            if (keyValuePair.Key != _selectedLanguage.ToString()) {
                SelectedLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), keyValuePair.Key);
                break;
            }
        }
    }
    public static string GetText(object key) {
        return GetText(key.ToString());
    }

    /// <summary>
    /// replaceStrings fill {0}, {1} placeholders in the looked-up text, e.g. "{0} chips" with "50"
    /// gives "50 chips"; only an explicit null array skips formatting.
    /// </summary>
    public static string GetText(string key, params string[] replaceStrings) {
        string result = GetText(key);
        if (replaceStrings != null)
        {
            result = string.Format(result, replaceStrings);
        }
        return result;
    }

    /// <summary>
    /// Falls back in steps: with no active table it returns the key; if the key is missing or its
    /// text is empty, it returns the default language's text, or the key itself when that table
    /// lacks it too. For example, a key present only in the English table while German is selected
    /// logs an error and yields the English string, with "{lb}" turned into a newline.
    /// </summary>
    public static string GetText(string key) {
        if (_currentLanguageData == null) {
            Debug.LogError("_currentLanguageData = null: _selectedLanguage: " + _selectedLanguage.ToString() + " System Language is: " + Application.systemLanguage + " key= " + key);
            return key;
        }

        if (!_currentLanguageData.HasField(key)) {
            Debug.LogError("key not found: _selectedLanguage: " + _selectedLanguage.ToString() + " Default Language is: " + DefaultLanguage + " key= " + key);

            if (_availableLanguages[DefaultLanguage.ToString()].HasField(key)) {
                key = _availableLanguages[DefaultLanguage.ToString()][key].str.Replace("{lb}","\n");
            }
           return key;
        }


        string text = _currentLanguageData[key].str.Replace("{lb}", "\n");

        if ( text!= "" && !string.IsNullOrEmpty(text) ) {
            return text;
        }

        if (_availableLanguages[DefaultLanguage.ToString()].HasField(key)) {
            key = _availableLanguages[DefaultLanguage.ToString()][key].str.Replace("{lb}", "\n");
            return key;
        }

        return key;
    }

    public static SystemLanguage DefaultLanguage {
        get {
            return _defaultLanguage;
        }
        private set {
            _defaultLanguage = value;
        }
    }

    private static void Init(SystemLanguage defaultLanguage) {
        DefaultLanguage = defaultLanguage;

        // A saved name that is not a SystemLanguage name makes Enum.Parse throw; a valid name
        // without a table falls back to the default in the setter.
        string currentSystemLanguage = Singleton<SaveAndLoadProxy>.Instance.Load("systemLanguage");
        if (!string.IsNullOrEmpty(currentSystemLanguage)) {
            SelectedLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), currentSystemLanguage);

        } else {
            SelectedLanguage = Application.systemLanguage;
        }
    }

    /// <summary>
    /// Builds a new CultureInfo on each read; English and every language without a case map to
    /// en-US.
    /// </summary>
    public static CultureInfo CultureInfoByCurrentLanguage {
        get {
            switch (_selectedLanguage) {
                case SystemLanguage.English:
                    return new CultureInfo("en-US");
                case SystemLanguage.Spanish:
                    return new CultureInfo("es-ES");
                case SystemLanguage.French:
                    return new CultureInfo("fr-FR");
                case SystemLanguage.German:
                    return new CultureInfo("de-DE");
                case SystemLanguage.Italian:
                    return new CultureInfo("it-IT");
                case SystemLanguage.Portuguese:
                    return new CultureInfo("pt-PT");
                case SystemLanguage.Russian:
                    return new CultureInfo("ru-RU");
                default:
                    return new CultureInfo("en-US");
            }
        }
    }

    public static List<SystemLanguage> AvailableLanguages {
        get {
            List<SystemLanguage> availableLanguages = new List<SystemLanguage>();
            foreach (KeyValuePair<string, JSONObject> keyValuePair in _availableLanguages) {
                availableLanguages.Add((SystemLanguage)Enum.Parse(typeof(SystemLanguage), keyValuePair.Key));
            }
            return availableLanguages;
        }
    }

    public static SystemLanguage SelectedLanguage {
        get {
            return _selectedLanguage;
        }
        set {
            // A value with no table becomes DefaultLanguage, whose table must exist or the indexer
            // below throws; the choice is saved and listeners notified on every assignment, even
            // an unchanged one.
            if (_availableLanguages.ContainsKey(value.ToString())) {
                _selectedLanguage = value;
            }
            else {
                _selectedLanguage = DefaultLanguage;
            }

            string languageKey = _selectedLanguage.ToString();
            _currentLanguageData = _availableLanguages[languageKey];
            Singleton<SaveAndLoadProxy>.Instance.Save("systemLanguage", languageKey);
            if (OnLanguageChanged != null) {
                OnLanguageChanged();
            }
        }
    }
}
