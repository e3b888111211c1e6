using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Texts by key in the chosen language, read from the translations file the configuration saved
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    private const string LOCALIZATION_FILE = "translations.xml";
    private const string SAVED_LANG_KEY = "savedLangId";
    private const string SYSTEM_LANG = "system";
    private const string DEFAULT_LANG = "en";

    public static LocalizationManager Instance;

    public static event Action changeLanguageDelegate;

    private Dictionary<string, Dictionary<string, string>> textsByLanguage = new Dictionary<string, Dictionary<string, string>>();
    private string currentLangId = DEFAULT_LANG;

    private void Awake()
    {
        Instance = this;
    }

    public string SavedLangId
    {
        get { return PlayerPrefs.GetString(SAVED_LANG_KEY, SYSTEM_LANG); }
    }

    public bool LanguageIsDefined(string langId, bool acceptSystem)
    {
        if (acceptSystem && langId == SYSTEM_LANG)
        {
            return true;
        }
        return textsByLanguage.ContainsKey(langId);
    }

    public string GetLocaleString(string key)
    {
        string text;
        Dictionary<string, string> texts;
        if (textsByLanguage.TryGetValue(currentLangId, out texts) && texts.TryGetValue(key, out text))
        {
            return text;
        }
        if (textsByLanguage.TryGetValue(DEFAULT_LANG, out texts) && texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    public void ReloadTexts()
    {
        textsByLanguage.Clear();
        string path = Path.Combine(Application.persistentDataPath, LOCALIZATION_FILE);
        if (File.Exists(path))
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlElement entry in doc.DocumentElement.GetElementsByTagName("t"))
                {
                    string key = entry.GetAttribute("id");
                    foreach (XmlAttribute attribute in entry.Attributes)
                    {
                        if (attribute.Name == "id")
                        {
                            continue;
                        }
                        Dictionary<string, string> texts;
                        if (!textsByLanguage.TryGetValue(attribute.Name, out texts))
                        {
                            texts = new Dictionary<string, string>();
                            textsByLanguage.Add(attribute.Name, texts);
                        }
                        texts[key] = attribute.Value;
                    }
                }
            }
            catch (XmlException e)
            {
                Debug.LogError("LocalizationManager: " + LOCALIZATION_FILE + " not readable: " + e.Message);
            }
        }

        currentLangId = ResolveLangId(SavedLangId);
        Debug.Log("LocalizationManager: " + textsByLanguage.Count + " languages, using " + currentLangId);
        if (changeLanguageDelegate != null)
        {
            changeLanguageDelegate();
        }
    }

    public void ChangeLanguage(string langId)
    {
        PlayerPrefs.SetString(SAVED_LANG_KEY, langId);
        PlayerPrefs.Save();
        currentLangId = ResolveLangId(langId);
        Debug.Log("LocalizationManager: language changed to " + currentLangId);
        if (changeLanguageDelegate != null)
        {
            changeLanguageDelegate();
        }
        if (UIManager.Instance != null)
        {
            UIManager.Instance.BroadcastMessage("OnChangeLanguage", SendMessageOptions.DontRequireReceiver);
        }
    }

    private string ResolveLangId(string langId)
    {
        if (langId == SYSTEM_LANG)
        {
            langId = SystemLangId();
        }
        return LanguageIsDefined(langId, false) ? langId : DEFAULT_LANG;
    }

    private static string SystemLangId()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French: return "fr";
            case SystemLanguage.German: return "de";
            case SystemLanguage.Italian: return "it";
            case SystemLanguage.Spanish: return "es";
            case SystemLanguage.Portuguese: return "pt";
            default: return DEFAULT_LANG;
        }
    }
}
