using System.Collections.Generic;
using UnityEngine;

public static class BuildConfigurationHandling
{

	public static BuildConfigurationPredefinedSet thisPlatformPredefinedSet;
	
	public static BuildConfigurationData ServerData;
	public static BuildConfigurationData ConfigurationData;
	public static BuildConfigurationData AssetBundlePathData;
	public static BuildConfigurationData AssetBundlePostfixData;
	public static BuildConfigurationData LatestFileNameData;
	public static BuildConfigurationData BTLData;
	public static BuildConfigurationData TimestampData;
	
	public static void SetupConfigs()
	{
		#if GB_UAT_DEVELOPMENT 
			thisPlatformPredefinedSet = BuildConfigurationPredefinedSet.DEVELOPMENT;
		#else
			thisPlatformPredefinedSet = BuildConfigurationPredefinedSet.LIVE;
		#endif
			
			
		string configDataId;
		
		
		Dictionary<string, PredefinableString> defaultDataValue = new Dictionary<string, PredefinableString>();
		for (int i =0; i< GolfNetworkManager.Instance.serverDataList.Count; i++)
		{
			defaultDataValue.Add( GolfNetworkManager.Instance.serverDataList[i].Category.ToString(), 
				new PredefinableString(GolfNetworkManager.Instance.serverDataList[i].Url, 
						GolfNetworkManager.Instance.serverDataList[i].DefaultForSet1, 
						GolfNetworkManager.Instance.serverDataList[i].DefaultForSet2, 
						GolfNetworkManager.Instance.serverDataList[i].DefaultForSet3
					));
		}

		ServerData = new BuildConfigurationData("bcd_server_data", defaultDataValue, thisPlatformPredefinedSet);
		
		configDataId = "bcd_configuration_data";
		defaultDataValue = new Dictionary<string, PredefinableString>();
		defaultDataValue.Add("LIVE", new PredefinableString("https://v1-cdn.content.example", BuildConfigurationPredefinedSet.LIVE, BuildConfigurationPredefinedSet.TEST_BUNDLES));
		
		defaultDataValue.Add("LIVE https", new PredefinableString("https://v1-cdn.content.example"));
		
		
		ConfigurationData = new BuildConfigurationData(configDataId, defaultDataValue, thisPlatformPredefinedSet);
		
		
		configDataId = "bcd_asset_bundle_path_data";
		defaultDataValue = new Dictionary<string, PredefinableString>();
		defaultDataValue.Add("LIVE", new PredefinableString("https://v1-cdn.content.example", BuildConfigurationPredefinedSet.LIVE, BuildConfigurationPredefinedSet.TEST_CONFIG));
		
		defaultDataValue.Add("LIVE https", new PredefinableString("https://v1-cdn.content.example"));
		defaultDataValue.Add("LIVE no cdn", new PredefinableString("https://storage.content.example/live-configuration/v1", BuildConfigurationPredefinedSet.TEST_BUNDLES));
		
		AssetBundlePathData = new BuildConfigurationData(configDataId, defaultDataValue, thisPlatformPredefinedSet);
		
		configDataId = "bcd_asset_bundle_postfix_data";
		defaultDataValue = new Dictionary<string, PredefinableString>();
		defaultDataValue.Add("GFX-1", new PredefinableString("gfx-2", BuildConfigurationPredefinedSet.EDITOR, BuildConfigurationPredefinedSet.DEVELOPMENT, BuildConfigurationPredefinedSet.TEST_BUNDLES, BuildConfigurationPredefinedSet.LIVE));
	    defaultDataValue.Add("GFX-TEST", new PredefinableString("gfx-test"));
		
		AssetBundlePostfixData = new BuildConfigurationData(configDataId, defaultDataValue, thisPlatformPredefinedSet);
		
		configDataId = "bcd_local_file_name_data";
		defaultDataValue = new Dictionary<string, PredefinableString>();
		defaultDataValue.Add("LATEST", new PredefinableString("latest.txt", BuildConfigurationPredefinedSet.EDITOR, BuildConfigurationPredefinedSet.DEVELOPMENT, BuildConfigurationPredefinedSet.TEST_BUNDLES, BuildConfigurationPredefinedSet.LIVE));
		defaultDataValue.Add("LATEST_LOCAL", new PredefinableString("latest_local.txt"));
		defaultDataValue.Add("LATEST_LIVE_TEST", new PredefinableString("latest_live_test.txt", BuildConfigurationPredefinedSet.TEST_CONFIG));
		
		LatestFileNameData = new BuildConfigurationData(configDataId, defaultDataValue, thisPlatformPredefinedSet);
		
		
		configDataId = "bcd_btl_data";
		defaultDataValue = new Dictionary<string, PredefinableString>();
		defaultDataValue.Add("STANDARD", new PredefinableString("STANDARD", BuildConfigurationPredefinedSet.EDITOR, BuildConfigurationPredefinedSet.DEVELOPMENT, BuildConfigurationPredefinedSet.TEST_BUNDLES, BuildConfigurationPredefinedSet.LIVE));
		
		BTLData = new BuildConfigurationData(configDataId, defaultDataValue, thisPlatformPredefinedSet);
		
		
		configDataId = "bcd_timestamp_data";
        defaultDataValue = new Dictionary<string, PredefinableString>();
        defaultDataValue.Add("DEVICE", new PredefinableString("DEVICE", BuildConfigurationPredefinedSet.EDITOR, BuildConfigurationPredefinedSet.DEVELOPMENT, BuildConfigurationPredefinedSet.TEST_BUNDLES, BuildConfigurationPredefinedSet.LIVE));
        defaultDataValue.Add("FILESERVER", new PredefinableString("FILESERVER"));
		TimestampData = new BuildConfigurationData(configDataId, defaultDataValue, thisPlatformPredefinedSet);
		
	}
	
    public static void RestorePredefinedDataSet(BuildConfigurationPredefinedSet predefinedSet)
	{
		ServerData.OverrideWithPredefinedSet(predefinedSet);
		ConfigurationData.OverrideWithPredefinedSet(predefinedSet);
		AssetBundlePathData.OverrideWithPredefinedSet(predefinedSet);
		AssetBundlePostfixData.OverrideWithPredefinedSet(predefinedSet);
		
		LatestFileNameData.OverrideWithPredefinedSet(predefinedSet);
		BTLData.OverrideWithPredefinedSet(predefinedSet);
		TimestampData.SavePrefs();
	}
	
	public static void SaveAllPrefs()
	{
		ServerData.SavePrefs();
		ConfigurationData.SavePrefs();
		AssetBundlePathData.SavePrefs();
		AssetBundlePostfixData.SavePrefs();
		LatestFileNameData.SavePrefs();
		BTLData.SavePrefs();
		TimestampData.SavePrefs();
	}
}

public class PredefinableString
{
	public string value;
	public BuildConfigurationPredefinedSet[] useInPredefinedSets;
	
	public PredefinableString(string value)
	{
		this.value = value;
		useInPredefinedSets = null;
	}
	
	public PredefinableString(string value, params BuildConfigurationPredefinedSet[] useInPredefinedSets)
	{
		this.value = value;
		this.useInPredefinedSets = useInPredefinedSets;
	}
	
	public bool IsPredefinedFor(BuildConfigurationPredefinedSet predefinedSet)
	{
		if (useInPredefinedSets == null)
		{
			return false;
		}
		
		for (int i = 0; i < useInPredefinedSets.Length; i++)
		{
			if (useInPredefinedSets[i] == predefinedSet)
			{
				return true;
			}
		}
		return false;
	}
}
