/*
 * Holds one persisted configuration choice: either a key from a fixed dictionary of named values,
 * or a free-form custom string. State lives in PlayerPrefs under the config ID plus three
 * suffixes. Initialize loads that state, falls back to a predefined set when nothing is stored,
 * resolves the value and writes it back. The selection setters save immediately.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

	public class BuildConfigurationData
	{
		/// <summary>
		/// Suffixes are appended to the config ID: "bcd_server_data" + "_key" gives
		/// "bcd_server_data_key".
		/// </summary>
		private static readonly string ppCurrentKey = "_key";
		private static readonly string ppUseCustomData = "_use_custom";
		private static readonly string ppCustomData = "_custom_data";
		
		protected string playerPrefsConfigDataId;
		
		protected string currentKey;
		protected string currentValue;
		
		protected bool useCustomData;
		protected string customData;
		
		protected Dictionary<string, PredefinableString> dataValues;
		
		/// <summary>
		/// Throws on an empty ID or empty defaults. The dictionary is kept by reference, not
		/// copied.
		/// </summary>
		public BuildConfigurationData(string configDataId, Dictionary<string, PredefinableString> defaultValues, BuildConfigurationPredefinedSet initialBuildConfigurationPredefinedSet)
		{
			if (string.IsNullOrEmpty(configDataId) || defaultValues == null || defaultValues.Count <= 0)
			{
				throw new ArgumentException("BuildConfigurationData initialized with null or invalid arguments!");
			}
			
			playerPrefsConfigDataId = configDataId;
			
			dataValues = defaultValues;
			
			Initialize(initialBuildConfigurationPredefinedSet);
		}
		
		
		public void Initialize(BuildConfigurationPredefinedSet initialBuildConfigurationPredefinedSet)
		{
			if (string.IsNullOrEmpty(playerPrefsConfigDataId) || dataValues == null || dataValues.Count <= 0)
			{
				throw new System.ArgumentException("BuildConfigurationData's Initialize() has been called without playerPrefsConfigDataId or dataValues!");
			}
			
			
			currentKey = PlayerPrefs.GetString(playerPrefsConfigDataId + ppCurrentKey, null);
			// SavePrefs stores 1 or -1, and the -1 default makes a missing entry read as false.
			useCustomData = PlayerPrefs.GetInt(playerPrefsConfigDataId + ppUseCustomData, -1) > 0;
			customData = PlayerPrefs.GetString(playerPrefsConfigDataId + ppCustomData, null);
			
			// Only runs with no stored key and custom mode off. It tries the requested set and
			// falls back to LIVE if no entry is tagged for it. If neither matches, currentKey
			// stays unset.
			if (string.IsNullOrEmpty(currentKey) && !useCustomData && !OverrideWithPredefinedSet(initialBuildConfigurationPredefinedSet))
			{
				OverrideWithPredefinedSet(BuildConfigurationPredefinedSet.LIVE);
			}
			
			RefreshValue();
			
			// Writes the loaded or fallback selection back, so all three prefs entries exist after
			// the first run.
			SavePrefs();
			
		}
		
		public bool OverrideWithPredefinedSet(BuildConfigurationPredefinedSet predefinedSet)
		{
			// The first tagged entry in dictionary enumeration order wins. customData gets the
			// same value, so a later switch to custom mode starts from it.
			foreach(KeyValuePair<string, PredefinableString> entry in dataValues)
			{
				if (entry.Value.IsPredefinedFor(predefinedSet))
				{
					currentKey = entry.Key;
					currentValue = entry.Value.value;
					useCustomData = false;
					customData = entry.Value.value;
					SavePrefs();
					return true;
				}
			}
			return false;
		}
		
		protected void RefreshValue()
		{
			if (useCustomData)
			{
				currentValue = customData;
				return;
			}
			
			// An unknown key leaves currentValue unchanged.
			if(dataValues.ContainsKey(currentKey))
			{
				currentValue = dataValues[currentKey].value;
			}
			
			
		}
		
		public void SavePrefs()
		{
			PlayerPrefs.SetString(playerPrefsConfigDataId + ppCurrentKey, currentKey);
			PlayerPrefs.SetInt(playerPrefsConfigDataId + ppUseCustomData, useCustomData ? 1 : -1);
			PlayerPrefs.SetString(playerPrefsConfigDataId + ppCustomData, customData);
		}
		
		public bool SetKey(string key)
		{
			
			if(!dataValues.ContainsKey(key))
			{
				return false;
			}
			
			// When the same key is already active outside custom mode, nothing is refreshed or
			// saved, but the method still returns true.
			if (useCustomData || currentKey == null || !currentKey.Equals(key))
			{
				useCustomData = false;
				currentKey = key;
				RefreshValue();
				SavePrefs();
			}
			return true;
		}
		
		public void SetCustomData(string customData)
		{
			useCustomData = true;
			
			this.customData = customData;
			RefreshValue();
			
			SavePrefs();
		}
		
		/// <summary>
		/// Copies the current value into customData only outside custom mode and only when no
		/// custom text exists yet. Nothing is saved.
		/// </summary>
		public void PrepareCustomValue()
		{
			if (useCustomData)
			{
				return;
			}

			if (!string.IsNullOrEmpty(customData))
			{
				return;
			}
			
			customData = currentValue;
		}
		
		public string GetCustomValue()
		{
			return customData;
		}
		
		public string GetDataValue(string key)
		{
			if(dataValues == null || !dataValues.ContainsKey(key) || dataValues[key]==null)
			{
				return null;
			}
			return dataValues[key].value;
		}
		
		
		
		public string[] GetAllPossibileKeys()
		{
			string[] keys = new string[dataValues.Count];
			int i = 0;
			foreach (KeyValuePair<string, PredefinableString> entry in dataValues)
			{
			    keys[i] = entry.Key;
				i++;
			}
			return keys;
		}
		
		public string GetCurrentKey()
		{
			// No dictionary key applies in custom mode, so callers get null.
			if (useCustomData)
			{
				return null;
			}
			return currentKey;
		}
		
		public string GetCurrentValue()
		{
			// Re-resolves from the current selection when the cached value is null or empty.
			if (string.IsNullOrEmpty(currentValue))
			{
				RefreshValue();
			}
			return currentValue;
		}
		
		public bool IsUsingCustomData()
		{
			return useCustomData;
		}
		
		public string LogValueState()
		{
			StringBuilder sb = new StringBuilder();
			if (useCustomData)
			{
				sb.Append("Custom data: ");
			}
			else
			{
				sb.Append(currentKey + ": ");
			}
			sb.Append("'");
			sb.Append(currentValue);
			sb.Append("'");
			return sb.ToString();
		}
	}
