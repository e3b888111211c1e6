/*
 * Builds lookup tables from the generalList and pointsList sheets each time OnConfigFileProcessed
 * runs, then answers typed queries against them. generalList rows are flattened into one
 * key-to-object map. pointsList gives a shots-to-points map and a shots-to-color map. Getters
 * convert the stored values and fall back to the caller's default for a missing key; the AB-tested
 * getters first look for a per-group value through GolfABTests. The maps are null until
 * OnConfigFileProcessed runs, so every getter depends on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Configuration handler for GeneralConfigList 
/// </summary>
public class GeneralConfigHandler : ConfigHandler
{
    Dictionary<string, object> generalDictionary;
    Dictionary<int, int> pointsByShotsCount;
    Dictionary<int, Color> colorsByShotsCount;

    public override void OnConfigFileProcessed()
    {
        generalDictionary = new Dictionary<string, object>();
        pointsByShotsCount = new Dictionary<int, int>();
        colorsByShotsCount = new Dictionary<int, Color>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("generalList");

        foreach (ConfigurationRow eachElement in rows)
        {
            foreach (KeyValuePair<string, object> eachEntry in eachElement.GetAllDataObject())
            {
                // Keys are trimmed, so "coins " and "coins" collide. A key repeated in any
                // generalList row makes Add throw.
                this.generalDictionary.Add(eachEntry.Key.Trim(), eachEntry.Value);
            }
        }

        List<ConfigurationRow> configs = ConfigurationParser.GetList("pointsList");

        pointsByShotsCount.Clear();
        foreach (ConfigurationRow eachElement in configs)
        {
            // A missing shots column reads as 0. Two rows with the same shots count make Add
            // throw.
            pointsByShotsCount.Add(eachElement.GetInt("shots"), eachElement.GetInt("points"));
        }

        colorsByShotsCount.Clear();

        foreach (ConfigurationRow eachElement in configs)
        {
            Color color;
            // Rows whose colors cell fails to parse are skipped, so that count has no color entry.
            if (ColorUtility.TryParseHtmlString(eachElement.GetString("colors"), out color))
            {
                colorsByShotsCount.Add(eachElement.GetInt("shots"), color);
            }
        }
    }

    /// <summary>
    /// Returns the point an player earns given the shots he took to do the hole
    /// </summary>
    /// <param name="shotsCount"></param>
    /// <returns></returns>
    public int GetPointsByShotsCount(int shotsCount)
    {
        int points = 0;
        // On a miss, TryGetValue leaves points at 0.
        this.pointsByShotsCount.TryGetValue(shotsCount, out points);
        return points;
    }

    /// <summary>
    /// Returns the color for the shots a player took to do the hole
    /// </summary>
    /// <param name="shotsCount"></param>
    /// <returns></returns>
    public Color GetColorByShotsCount(int shotsCount)
    {
        Color colors = Color.black;
        // On a miss, TryGetValue overwrites colors with default(Color), all channels zero, rather
        // than keeping Color.black.
        this.colorsByShotsCount.TryGetValue(shotsCount, out colors);
        return colors;
    }

    /// <summary>
    /// Returns the string value for the key in the indicated sheet
    /// </summary>
    /// <param name="key"> The row's first column key </param>
    /// <returns> Store's string </returns>
    public string GetStringValue(string key, string defaultValue = "")
    {
        if (this.generalDictionary.ContainsKey(key))
        {
            // Stored values are raw objects, so an AB-test entry stored as a dictionary returns
            // the dictionary's type name here.
            return this.generalDictionary[key].ToString();
        }
        return defaultValue;
    }

    /// <summary>
    /// Returns the int value for the key in the indicated sheet
    /// </summary>
    /// <param name="key"> The row's first column key </param>
    /// <returns> Stored int </returns>
    public int GetIntValue(string key, int defaultValue = 0)
    {
        if (this.generalDictionary.ContainsKey(key))
        {
            try
            {
                // Convert parses strings with the current culture. For example, "12" gives 12,
                // while "abc" or "3.5" throws and yields the default.
                return Convert.ToInt32(this.generalDictionary[key]);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// Returns the float value for the key in the indicated sheet
    /// </summary>
    /// <param name="key"> The row's first column key </param>
    /// <returns> Stored float </returns>
    public float GetFloatValue(string key, float defaultValue = 0f)
    {
        if (this.generalDictionary.ContainsKey(key))
        {
            // This path has no try, so a non-numeric stored value throws instead of returning the
            // default.
            return Convert.ToSingle(this.generalDictionary[key]);
        }
        return defaultValue;
    }

    public bool GetBoolValue(string key, bool defaultValue = false)
    {
        bool result = defaultValue;
        string valueString = this.GetStringValue(key, string.Empty);
        bool success = false;
        if (!string.IsNullOrEmpty(valueString))
        {
            // bool.TryParse accepts only "true" or "false" in any case, so "1" or "yes" falls back
            // to the default.
            success = bool.TryParse(valueString, out result);
        }

        return success ? result : defaultValue;
    }

    public int GetIntAbTestedValue(string key, int defaultValue)
    {
        if (!this.generalDictionary.ContainsKey(key))
        {
            return defaultValue;
        }

        // An empty raw value means the entry is not a per-group dictionary, or has no value for
        // the group, so the plain lookup below is used.
        string rawValue = this.GetAbTestedValueRaw(key);
        if (!string.IsNullOrEmpty(rawValue))
        {
            int result = defaultValue;
            // A non-empty group value that is not an integer gives 0, not defaultValue, because
            // TryParse writes 0 on failure.
            int.TryParse(rawValue, out result);
            return result;
        }

        return this.GetIntValue(key, defaultValue);
    }

    public bool GetBoolAbTestedValue(string key, bool defaultValue)
    {
        if (!this.generalDictionary.ContainsKey(key))
        {
            return defaultValue;
        }

        string rawValue = this.GetAbTestedValueRaw(key);
        if (!string.IsNullOrEmpty(rawValue))
        {
            bool result = defaultValue;
            // As with ints, an unparsable group value gives false rather than defaultValue.
            bool.TryParse(rawValue, out result);
            return result;
        }

        return this.GetBoolValue(key, defaultValue);
    }


    /// <summary>
    /// Gets the int array for the key.
    /// </summary>
    /// <param name="varName">Key name.</param>
    /// <param name="delimiter">Delimiter character.</param>
    /// <returns>The int array</returns>
    public int[] GetIntArray(string varName, char delimiter)
    {
        if (this.GetStringValue(varName) == string.Empty)
        {
            return new int[0];
        }
        string[] resRaw = this.GetStringValue(varName).Split(new char[] { delimiter });
        int[] result = new int[resRaw.Length];

        for (int i = 0; i < resRaw.Length; i++)
        {
            // Unparsable pieces become 0, so "1,,3" gives [1, 0, 3].
            int.TryParse(resRaw[i], out result[i]);
        }
        return result;
    }


    string GetAbTestedValueRaw(string key)
    {
        if (!this.generalDictionary.ContainsKey(key))
        {
            return null;
        }

        // The stored entry must be a dictionary with a name key naming the AB test. Other keys map
        // group names to values, for example {name: t, control: "3", b: "5"}.
        Dictionary<string, object> values = this.generalDictionary[key] as Dictionary<string, object>;

        if (values != null && values.ContainsKey("name"))
        {
            string group = string.Empty;
            string abtestName = values["name"] as string;
            // When the test is inactive, the control group's value is used. For the dictionary
            // above, a player in group b gets "5".
            if (GolfABTests.Instance.IsAbTestActive(abtestName))
            {
                group = GolfABTests.Instance.GetGroupForAbTest(abtestName);
            }
            else
            {
                group = GolfABTests.Instance.ControlGroupName;
            }

            if (values.ContainsKey(group))
            {
                return values[group].ToString();
            }
        }
        return string.Empty;
    }

    public ShopRevampTypes GetSectionShopRevampTypeForAbTest()
    {
        // The plain sectionShopRevampType value is the default. The int is cast without a range
        // check, so 1 becomes NewDeals and 7 becomes an undefined enum value. The result is also
        // kept in shopRevampType.
        this.shopRevampType = (ShopRevampTypes)ConfigurationManager.Instance.GeneralConfigs.GetIntAbTestedValue("sectionShopRevampType", ConfigurationManager.Instance.GeneralConfigs.GetIntValue("sectionShopRevampType"));
        return this.shopRevampType;
    }

    public MainPageShopRevampTypes GetMainPageShopRevampTypeForAbTest()
    {
        // Same lookup as the section type, mapping 0 to 3 onto MainPageShopRevampTypes and storing
        // the result in mainPageShopRevampType.
        this.mainPageShopRevampType = (MainPageShopRevampTypes)ConfigurationManager.Instance.GeneralConfigs.GetIntAbTestedValue("mainPageShopRevampType", ConfigurationManager.Instance.GeneralConfigs.GetIntValue("mainPageShopRevampType"));
        return this.mainPageShopRevampType;
    }

    /// <summary>
    /// Hold the last results returned by the two revamp-type getters.
    /// </summary>
    GeneralConfigHandler.ShopRevampTypes shopRevampType;
    GeneralConfigHandler.MainPageShopRevampTypes mainPageShopRevampType;

    public enum ShopRevampTypes
    {
        Default,
        NewDeals,
        OldAndNew
    }

    public enum MainPageShopRevampTypes
    {
        Default,
        TwoButtonsNoBaloon,
        OneBigGiftButtonWithBaloon,
        TwoButtonsWithBaloon
    }
}
