using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parser for the configurations
/// </summary>
public class ConfigurationParser
{
    /// <summary>
    /// Set only by Initialize; GetList dereferences it unchecked, so Initialize must run before any
    /// sheet is requested.
    /// </summary>
    private static Dictionary<string, object> configDataMap = null;
    private static Dictionary<string, List<ConfigurationRow>> cachedRowsMap;

    /// <summary>
    /// Initializes the specified configuration data.
    /// </summary>
    /// <param name="configData">The configuration data.</param>
    public static void Initialize(Dictionary<string, object> configData)
    {
        configDataMap = configData;
        // Re-initializing discards every cached sheet, so rows parsed from older data are not
        // returned afterwards.
        cachedRowsMap = new Dictionary<string, List<ConfigurationRow>>();
    }

    /// <summary>
    /// Test function for the parser
    /// </summary>
    private static void Test()
    {
    }

    /// <summary>
    /// Return the specified list of sheets with forcing a refresh
    /// </summary>
    /// <param name="sheets">sheet param list</param>
    /// <returns></returns>
    public static List<ConfigurationRow> GetListWithForcedRefresh(params string[] sheets)
    {
        List<ConfigurationRow> result = new List<ConfigurationRow>();

        for (int i = 0; i < sheets.Length; i++)
        {
            // Each sheet is reparsed and recached; rows are appended in the order the sheets are
            // given.
            List<ConfigurationRow> forcedResult = GetList(sheets[i], true);
            for (int j = 0; j < forcedResult.Count; j++)
            {
                result.Add(forcedResult[j]);
            }
        }

        return result;
    }

    /// <summary>
    /// Return the specified list of sheets.
    /// </summary>
    /// <param name="sheets">sheet param list</param>
    /// <returns></returns>
    public static List<ConfigurationRow> GetList(params string[] sheets)
    {
        List<ConfigurationRow> result = new List<ConfigurationRow>();

        for (int i = 0; i < sheets.Length; i++)
        {
            List<ConfigurationRow> forcedResult = GetList(sheets[i], false);
            for (int j = 0; j < forcedResult.Count; j++)
            {
                result.Add(forcedResult[j]);
            }
        }

        return result;
    }


    /// <summary>
    /// Return the rows of the requested configuration
    /// </summary>
    /// <param name="sheetName">name of the configuration sheet we want</param>
    /// <param name="forceRefresh">If true the data will reparse</param>
    /// <returns>A list of configuration rows</returns>
    public static List<ConfigurationRow> GetList(string sheetName, bool forceRefresh = false)
    {
        List<ConfigurationRow> result = new List<ConfigurationRow>();

        if (cachedRowsMap == null)
        {
            cachedRowsMap = new Dictionary<string, List<ConfigurationRow>>();
        }

        if (forceRefresh && cachedRowsMap.ContainsKey(sheetName))
        {
            cachedRowsMap.Remove(sheetName);
        }

        if (cachedRowsMap == null)
        {
            cachedRowsMap = new Dictionary<string, List<ConfigurationRow>>();
        }

        // Cached lists are returned as is, so callers of the same sheet share one list and changes
        // to it show up in later calls.
        if (cachedRowsMap.ContainsKey(sheetName))
        {
            return cachedRowsMap[sheetName];
        }

        if (configDataMap.ContainsKey(sheetName))
        {
            // Each sheet must be a List<object> whose rows are Dictionary<string, object>.
            List<object> sheetData = configDataMap[sheetName] as List<object>;
            foreach (object row in sheetData)
            {
                Dictionary<string, object> rowContent = row as Dictionary<string, object>;
                ConfigurationRow newRow = new ConfigurationRow(rowContent);
                result.Add(newRow);
            }
            cachedRowsMap.Add(sheetName, result);
            return result;
        }
        else
        {
            // A missing sheet is logged and yields an empty list that is not cached, so every
            // later request logs again.
            Debug.LogError("Sheet NOT PRESENT ->  " + sheetName);
        }

        return result;
    }
}
