using System;
using System.Collections.Generic;

/// <summary>
/// Configuration handler for Gdpr related configurations 
/// </summary>
public class GdprConfigHandler : ConfigHandler
{
    private Dictionary<string, object> gdprDictionary;

    public override void OnConfigFileProcessed()
    {
        this.gdprDictionary = new Dictionary<string, object>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("gdprParams");

        foreach (ConfigurationRow eachElement in rows)
        {
            // Every column of every row goes into one flat map, so a key repeated in another row
            // makes Add throw.
            foreach (KeyValuePair<string, string> eachEntry in eachElement.GetAllData())
            {
                this.gdprDictionary.Add(eachEntry.Key, eachEntry.Value);
            }
        }
    }

    /// <summary>
    /// Returns the boolean value for the key in the indicated sheet
    /// </summary>
    /// <param name="key">The row's first column key</param>
    /// <param name="defaultValue">The default value in case config fails</param>
    /// <returns>Returns the boolean value</returns>
    public bool GetBoolValue(string key, bool defaultValue = false)
    {
        // Convert.ToBoolean on a string accepts only "true" or "false" in any case; "1" or a
        // missing key gives defaultValue.
        if (this.gdprDictionary.ContainsKey(key))
        {
            try
            {
                return Convert.ToBoolean(this.gdprDictionary[key]);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// Returns the int value for the key in the indicated sheet
    /// </summary>
    /// <param name="key">The row's first column key</param>
    /// <param name="defaultValue">The default value in case config fails</param>
    /// <returns>Returns the int value</returns>
    public int GetIntValue(string key, int defaultValue = 0)
    {
        // A numeric string such as "12" gives 12; "1.5", an empty cell or a missing key gives
        // defaultValue.
        if (this.gdprDictionary.ContainsKey(key))
        {
            try
            {
                return Convert.ToInt32(this.gdprDictionary[key]);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        return defaultValue;
    }
}
