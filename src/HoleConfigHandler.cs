using System.Collections.Generic;
using UnityEngine;

public class HoleConfigHandler : ConfigHandler
{
    private Dictionary<int, EnvironmentConfig> envConfigByID;
    private Dictionary<string, EnvironmentConfig> envConfigByName;
    private Dictionary<int, HoleConfig> holesConfigByID;
    private Dictionary<int, List<HoleConfig>> holesConfigsByEnvID;
    private Dictionary<int, List<HoleConfig>> holesConfigsByDifficulty;
    private Dictionary<int, List<int>> holesConfigsLuckyShotByEnv;
    private Dictionary<string, HoleConfig> holeConfigsByName;
    private List<EnvironmentConfig> allEnvs;
    private List<HoleConfig> allHoles;

    public HoleConfigHandler()
    {
    }

    public override void OnConfigFileProcessed()
    {
        envConfigByID = new Dictionary<int, EnvironmentConfig>();
        envConfigByName = new Dictionary<string, EnvironmentConfig>();
        holesConfigByID = new Dictionary<int, HoleConfig>();
        holesConfigsByEnvID = new Dictionary<int, List<HoleConfig>>();
        holesConfigsByDifficulty = new Dictionary<int, List<HoleConfig>>();
        holesConfigsLuckyShotByEnv = new Dictionary<int, System.Collections.Generic.List<int>>();
        holeConfigsByName = new Dictionary<string, HoleConfig>();
        allEnvs = new List<EnvironmentConfig>();
        allHoles = new List<HoleConfig>();


        System.Collections.Generic.List<ConfigurationRow> environmentRows = ConfigurationParser.GetList("environments", "newEnvironments");

        int buildClientVersionId = 0;

        bool isEditor = false;

    #if UNITY_EDITOR
        isEditor = true;
    #endif
        if (!isEditor)
        {
            buildClientVersionId = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);
        }

        foreach (ConfigurationRow row in environmentRows)
        {
            EnvironmentConfig w = HoleConfigHandler.ParseEnvironmentConfig(row);

            if (buildClientVersionId >= row.GetInt("minClientVersion", 0))
            {
                envConfigByID.Add(w.ID, w);
                envConfigByName.Add(w.SceneName, w);
                allEnvs.Add(w);
            }
        }

        System.Collections.Generic.List<ConfigurationRow> rows = ConfigurationParser.GetList("holes", "newHoles");
        System.Collections.Generic.List<ConfigurationRow> luckyShotRows = ConfigurationParser.GetList("luckyShotHoles", "newLuckyShotHoles");

        foreach (var row in luckyShotRows)
        {
            int holeId = row.GetInt("id", 0);
            int envId = row.GetInt("envID", 0);

            if (buildClientVersionId >= row.GetInt("minClientVersion", 0))
            {
                if (!holesConfigsLuckyShotByEnv.ContainsKey(envId))
                {
                    holesConfigsLuckyShotByEnv.Add(envId, new List<int>());
                }

                holesConfigsLuckyShotByEnv[envId].Add(holeId);
                rows.Add(row);
            }
        }

        foreach (var row in rows)
        {
            if (buildClientVersionId >= row.GetInt("minClientVersion", 0))
            {
                HoleConfig holeConfig = HoleConfigHandler.ParseHoleConfig(row);
                holesConfigByID.Add(holeConfig.ID, holeConfig);

                if (!holesConfigsByEnvID.ContainsKey(holeConfig.EnvironemntId))
                {
                    holesConfigsByEnvID.Add(holeConfig.EnvironemntId, new List<HoleConfig>());
                }

                holesConfigsByEnvID[holeConfig.EnvironemntId].Add(holeConfig);

                if (!holesConfigsByDifficulty.ContainsKey(holeConfig.Difficulty))
                {
                    holesConfigsByDifficulty.Add(holeConfig.Difficulty, new List<HoleConfig>());
                }

                holesConfigsByDifficulty[holeConfig.Difficulty].Add(holeConfig);

                allHoles.Add(holeConfig);

                holeConfigsByName.Add(holeConfig.HolePrefabName.ToLower(), holeConfig);
            }
        }

    }

    public HoleConfig GetConfigForPrefabRegistering(string strLowername)
    {
        foreach (KeyValuePair<int,HoleConfig> entry in holesConfigByID)
        {
            if (entry.Value.HolePrefabName.ToLower().Equals(strLowername))
            {
                return entry.Value;
            }
        }
        return null;
    }

    public List<EnvironmentConfig> GetAllEnvs()
    {
        return allEnvs;
    }

    public List<HoleConfig> GetHoleConfigsByEnvId(int envId)
    {
        if (holesConfigsByEnvID.ContainsKey(envId))
        {
            return holesConfigsByEnvID[envId];
        }

        return null;
    }

    public List<int> GetLuckyShotHolesByEnvId(int envId)
    {
        if (holesConfigsLuckyShotByEnv.ContainsKey(envId))
        {
            return holesConfigsLuckyShotByEnv[envId];
        }

        return null;
    }

    public List<HoleConfig> GetHoleConfigs()
    {
        return allHoles;
    }

    public static HoleConfig ParseHoleConfig(ConfigurationRow row)
    {
        string botAB = row.GetString("botsAssetBundleName");

        var config = new HoleConfig(
            row.GetInt("id", 0),
            row.GetString("holePrefabName"),
            row.GetInt("envID", 0),
            row.GetString("layout"),
            row.GetInt("par", 0),
            row.GetInt("difficulty", 0),
            row.GetBool("downloadBotsAssetBundle"),
            botAB.Equals(ConfigurationRow.DEFAULT_STRING_VALUE) ? string.Empty : botAB);

        return config;
    }

    public static EnvironmentConfig ParseEnvironmentConfig(ConfigurationRow row)
    {
        string bundle = row.GetString("bundle");

        var config = new EnvironmentConfig(row.GetInt("id", 0),
            row.GetString("sceneName"),
                string.IsNullOrEmpty(bundle) || bundle.Equals(ConfigurationRow.DEFAULT_STRING_VALUE) ? AssetBundles.BundleDownloadRule.Local : row.GetEnum<AssetBundles.BundleDownloadRule>("bundle"));

        return config;
    }

    public HoleConfig GetHoleConfig(int holeID)
    {
        if (holesConfigByID.ContainsKey(holeID))
        {
            return holesConfigByID[holeID];
        }
        return null;
    }

    public EnvironmentConfig GetEnvConfig(int envId)
    {
        if (envConfigByID.ContainsKey(envId))
        {
            return envConfigByID[envId];
        }

        return null;
    }

    public EnvironmentConfig GetEnvConfig(string name)
    {
        if (envConfigByName.ContainsKey(name))
        {
            return envConfigByName[name];
        }
        return null;
    }

    public Dictionary<int, EnvironmentConfig> EnvConfigByID
    {
        get { return envConfigByID; }
    }

    public HoleConfig GetHoleConfigBySceneName(string sceneName)
    {
        HoleConfig config = null;
        holeConfigsByName.TryGetValue(sceneName.ToLower(), out config);

        return config;
    }
}
