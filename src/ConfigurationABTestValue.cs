/*
 * Holds per-group string values for one A/B test and reads them back as ints, bools or int lists.
 * Values come either from one raw string, stored under the "default" key with commas turned into
 * pipes, or from a map whose "name" entry gives the test name. Int and list lookups fall back to
 * "default" when a group is missing; bool lookups fall back to the caller's default instead.
 */
using System;
using System.Collections.Generic;

public class ConfigurationABTestValue
{
    public string AbTestName { get; private set; }

	private Dictionary<string, string> m_kValuesMap;

    public ConfigurationABTestValue(string strAbTestName, string strRaw)
	{
		m_kValuesMap = new Dictionary<string, string>();

        AbTestName	= strAbTestName;
        // Commas become pipes so ParseAsIntList, which splits only on '|', reads "1,2,3" as
        // [1,2,3].
        var strRaw2	= strRaw.Replace(',', '|');
		m_kValuesMap.Add("default", strRaw2);
	}

    public ConfigurationABTestValue(Dictionary<string, object> kMap)
	{
		m_kValuesMap = new Dictionary<string, string>();
        
		foreach (var kp in kMap)
		{
			m_kValuesMap.Add(kp.Key, kp.Value.ToString());
		}

        // Throws KeyNotFoundException if the map has no "name" entry; that entry also stays in the
        // map as a group.
        AbTestName = m_kValuesMap["name"];
	}

    public int GetGroupValue(string strGroup)
	{
        return ParseAsInt(strGroup);
    }

    public bool GetGroupValue(string strGroup, bool defaultValue)
    {
        return ParseAsBool(strGroup, defaultValue);
    }

    public List<int> GetGroupValues(string strGroup)
	{
		return ParseAsIntList(strGroup);
	}

	private int ParseAsInt(string strGroup)
	{
		string value = null;
		m_kValuesMap.TryGetValue(strGroup, out value);
		if (value == null)
		{
			if (strGroup == "default")
				return 0;
			// A missing group retries once with "default", and a missing default gives 0.
			// Non-numeric text also gives 0, because the TryParse result is not checked.
			return ParseAsInt("default");
		}
        int retVal = 0;
        int.TryParse(value, out retVal);
        return retVal;
	}

	public bool ParseAsBool(string strGroup, bool defaultValue)
	{
		string val = null;
		m_kValuesMap.TryGetValue(strGroup, out val);
		if (string.IsNullOrEmpty(val))
			return defaultValue;
		if (val == "0")
			return false;
		if (val == "1")
			return true;
		
		if (string.Equals(val, "FALSE", StringComparison.OrdinalIgnoreCase))
			return false;
		if (string.Equals(val, "TRUE", StringComparison.OrdinalIgnoreCase))
			return true;
		
		// This is a substring check, so "nope" and "unknown" both contain "no" and return false.
		if (val.ToLowerInvariant().Contains("no") || val.ToLowerInvariant().Contains("false"))
			return false;
		
		return defaultValue;
	}

	private List<int> ParseAsIntList(string strGroup)
	{
		string value = null;
		m_kValuesMap.TryGetValue(strGroup, out value);
		if (value == null)
		{
			if (strGroup == "default")
				return new List<int>();
			return ParseAsIntList("default");
		}
		string[] values = value.Split(new Char[] { '|' });
		List<int> retValues = new List<int>();
		for (int i = 0; i < values.Length; i++)
		{
			string item = values[i];
			int itemInt = 0;
			// Items that fail to parse, including the empty one in "1||2", become 0 in the list.
			int.TryParse(item, out itemInt);
			retValues.Add(itemInt);

		}
		return retValues;
	}
	
}
