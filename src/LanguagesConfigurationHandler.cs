using System.Collections.Generic;

/// <summary>
/// Configuration handler for the languages the player can pick (languageList)
/// </summary>
public class LanguagesConfigurationHandler : ConfigHandler
{
    public Dictionary<string, Dictionary<string, string>> LanguageDictionary { get; private set; }

    public override void OnConfigFileProcessed()
    {
        LanguageDictionary = new Dictionary<string, Dictionary<string, string>>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("languageList", false);
        foreach (ConfigurationRow row in rows)
        {
            LanguageDictionary.Add(row.GetString("id"), new Dictionary<string, string>(row.GetAllData()));
        }
    }

    public string GetLanguageData(string langId, string field)
    {
        Dictionary<string, string> language;
        string value;
        if (LanguageDictionary.TryGetValue(langId, out language) && language.TryGetValue(field, out value))
        {
            return value;
        }
        return string.Empty;
    }
}
