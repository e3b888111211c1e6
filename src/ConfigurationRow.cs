using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ConfigurationRow 
{
    public static readonly string DEFAULT_STRING_VALUE = string.Empty;
    private List<string> rawList;
    private Dictionary<string, string> rawValues;
    private Dictionary<string, object> rawValuesObject;
    private Dictionary<string, ConfigurationABTestValue> abTestValuesMap;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigurationRow"/> class.
    /// </summary>
    /// <param name="values">The data of a config row</param>
    public ConfigurationRow(Dictionary<string, object> values)
    {
        rawList = new List<string>();
        rawValues = new Dictionary<string, string>();
        rawValuesObject = new Dictionary<string, object>();
        abTestValuesMap = new Dictionary<string, ConfigurationABTestValue>();

        foreach (KeyValuePair<string, object> entry in values)
        {
            object rawValueObject = ((values[entry.Key] as Dictionary<string, object>)["_value"]);
            string rawValue = rawValueObject.ToString();
            rawList.Add(rawValue);
            rawValues.Add(entry.Key, rawValue);
            if (!this.rawValuesObject.ContainsKey(entry.Key))
            {
                this.rawValuesObject.Add(entry.Key, rawValueObject);
            }
        }
    }

    /// <summary>
    /// Gets the string value in the cell.
    /// </summary>
    /// <param name="varName">Name of the column</param>
    /// <returns>The string in the cell</returns>
    public string GetString(string varName)
    {
        string varValue = null;

        rawValues.TryGetValue(varName, out varValue);

        if (varValue == null)
        {
            return DEFAULT_STRING_VALUE;
        }

        return varValue;
    }

    public List<int> GetStringAsIntList(string varName, char splitSeparator)
    {
        string rawString = GetString(varName);
        List<int> intList = new List<int>();
        if (string.IsNullOrEmpty(rawString))
        {
            return intList;
        }

        string[] strs = rawString.Split(new char[] { splitSeparator });
        for (int i = 0; strs != null && i < strs.Length; i++)
        {
            int val = 0;
            try
            {
                val = Int32.Parse(strs[i]);
                intList.Add(val);
            }
            catch (Exception)
            {
                Debug.LogError("Could not parse string as list for value --> varName="+varName+ " val="+rawString);
            }
        }
        return intList;
    }

    /// <summary>
    /// Gets the int value in the cell or zero otherwise.
    /// </summary>
    /// <param name="varName">Name of the column</param>
    /// <returns>The int value in the cell or zero {0}</returns>
    public int GetInt(string varName, int defaultVal = 0)
    {
        int varValue = defaultVal;
        string strValue = null;
        rawValues.TryGetValue(varName, out strValue);

        if (strValue == null)
        {
            return defaultVal;
        }

        int.TryParse(strValue, out varValue);

        return varValue;
    }

    /// <summary>
    /// Gets the int array in the cell.
    /// </summary>
    /// <param name="varName">Name of the column.</param>
    /// <param name="delimiter">Delimiter character.</param>
    /// <returns>The int array</returns>
    public int[] GetIntArray(string varName, char delimiter)
    {
        if (GetString(varName) == ConfigurationRow.DEFAULT_STRING_VALUE)
        {
            return new int[0];
        }
        string[] resRaw = GetString(varName).Split(new char[] { delimiter });
        int[] result = new int[resRaw.Length];

        for (int i = 0; i < resRaw.Length; i++)
        {
            int.TryParse(resRaw[i], out result[i]);
        }
        return result;
    }

    /// <summary>
    /// Gets the float array in the cell.
    /// </summary>
    /// <param name="varName">Name of the column.</param>
    /// <param name="delimiter">Delimiter character.</param>
    /// <returns>The float array</returns>
    public float[] GetFloatArray(string varName, char delimiter)
    {
        string[] resRaw = GetString(varName).Split(new char[] { delimiter });

        if (resRaw.Length == 0 || (resRaw.Length == 1 && resRaw[0] == ConfigurationRow.DEFAULT_STRING_VALUE))
        {
            return new float[0];
        }

        float[] result = new float[resRaw.Length];

        for (int i = 0; i < resRaw.Length; i++)
        {
            float.TryParse(resRaw[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result[i]);
        }

        return result;
    }

    /// <summary>
    /// Gets the string array in the cell.
    /// </summary>
    /// <param name="varName">Name of the column.</param>
    /// <param name="delimiter">Delimiter character.</param>
    /// <returns>The string array</returns>
    public string[] GetStringArray(string varName, char delimiter)
    {
        return GetString(varName).Split(new char[] { delimiter });
    }

    /// <summary>
    /// Gets the boolean value in the cell or false otherwise.
    /// </summary>
    /// <param name="varName">Name of the column.</param>
    /// <returns>The boolean value or false {false} </returns>
    public bool GetBool(string varName)
    {
        string varValue = null;
        rawValues.TryGetValue(varName, out varValue);

        if (string.IsNullOrEmpty(varValue))
        {
            return false;
        }
        else if (varValue == "0")
        {
            return false;
        }
        else if (varValue == "1")
        {
            return true;
        }
        else if (varValue == "TRUE")
        {
            return true;
        }
        else if (varValue == "FALSE")
        {
            return false;
        }
        else if ((varValue.ToLowerInvariant()).Contains("no") || (varValue.ToLowerInvariant()).Contains("false"))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Gets the color in the cell.
    /// </summary>
    /// <param name="varName">Name of the column.</param>
    /// <returns>The color in the cell</returns>
    public Color GetColor(string varName)
    {
        string varValue = null;
        rawValues.TryGetValue(varName, out varValue);

        if (varValue == null)
        {
            return Color.white;
        }

        return ParseColor(varValue);
    }

    private static Color ParseColor(string colorString)
    {
        Color color = Color.white;

        if (colorString.StartsWith("#"))
        {
            ColorUtility.TryParseHtmlString(colorString, out color);
        }
        else
        {
            ColorUtility.TryParseHtmlString("#" + colorString, out color);
        }

        return color;
    }

    /// <summary>
    /// Gets the Rectangle in the cell.
    /// </summary>
    /// <param name="varName">Name of the column</param>
    /// <returns>The rect value in the cell</returns>
    public Rect GetRect(string varName)
    {
        string varValue = null;
        rawValues.TryGetValue(varName, out varValue);

        if (varValue == null)
        {
            return Rect.zero;
        }

        return ParseRect(varValue);
    }


    private static Rect ParseRect(string rectString)
    {
        if (rectString == "none")
        {
            return new Rect(0, 270, 300, 150);
        }
        string[] s = rectString.Split(new char[] { ',' });
        return new Rect(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture), float.Parse(s[2], CultureInfo.InvariantCulture), float.Parse(s[3], CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Gets the float value in the cell or zero otherwise.
    /// </summary>
    /// <param name="varName">Name of the column.</param>
    /// <returns>The float value in the cell or zero {0.0f}.</returns>
    public float GetFloat(string varName, float defaultVal = 0f)
    {
        float varValue = defaultVal;
        string strValue = null;
        rawValues.TryGetValue(varName, out strValue);

        if (strValue == null)
        {
            return defaultVal;
        }

        float.TryParse(strValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out varValue);

        return varValue;
    }


    /// <summary>
    /// Gets the enum value in the cell
    /// </summary>
    /// <typeparam name="T">the enum type</typeparam>
    /// <param name="varName">The column name</param>
    /// <returns></returns>
    public T GetEnum<T>(string varName) where T : struct
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("T is not a valid Enum");
        }
        string varValue = null;
        rawValues.TryGetValue(varName, out varValue);

        return (T)Enum.Parse(typeof(T), varValue);
    }

    /// <summary>
    /// Gets all data in the row
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, string> GetAllData()
    {
        return rawValues;
    }
    
    /// <summary>
    /// Gets all data in the row in an object format
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, object> GetAllDataObject()
    {
        return rawValuesObject;
    }
    

    /// <summary>
    /// Returns the json AB Testing value for the cell
    /// </summary>
    /// <param name="abTest"></param>
    /// <returns></returns>
    public ConfigurationABTestValue GetABTestValue(GolfABTests.AbTests abTest, string varName)
    {
        ConfigurationABTestValue abTestedValue = null;
        string key = abTest.ToString() + "$" + varName;

        abTestValuesMap.TryGetValue(key, out abTestedValue);

        if (abTestedValue == null)
        {
            string normalValue = GetString(varName);
            object rawObject = null;
            rawValuesObject.TryGetValue(varName, out rawObject);
            Dictionary<string, object> abTestValues = rawObject as Dictionary<string, object>;
            if (abTestValues == null)
            {
                abTestedValue = new ConfigurationABTestValue(abTest.ToString(), normalValue);
            }
            else
            {
                abTestedValue = new ConfigurationABTestValue(abTestValues);
            }
            
            if (!this.abTestValuesMap.ContainsKey(key))
            {
                this.abTestValuesMap.Add(key, abTestedValue);
            }
        }
        return abTestedValue;
    }
}
