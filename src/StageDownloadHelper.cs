using System.Collections.Generic;

/// <summary>
/// Starts in the background the downloads of the environments and holes (and their bot databases)
/// that the player's level will need next.
/// </summary>
public static class StageDownloadHelper
{
    public static void DownloadBundlesInBackground()
    {
        if (!ConfigurationManager.Instance.DataReady)
        {
            return;
        }
        DownloadHoles(ConfigurationManager.Instance.StageDownloadHelperConfigs.GetHolesToDownloadForLevel(PlayerData.Instance.ActivityDetails.Level));
    }

    public static void PreloadFirstHolesForTutorial()
    {
        DownloadHoles(ConfigurationManager.Instance.StageDownloadHelperConfigs.GetHolesToDownloadForLevel(1));
    }

    private static void DownloadHoles(List<HoleConfig> holes)
    {
        Dictionary<int, List<int>> holesByEnv = new Dictionary<int, List<int>>();
        for (int i = 0; i < holes.Count; i++)
        {
            List<int> envHoles;
            if (!holesByEnv.TryGetValue(holes[i].EnvironemntId, out envHoles))
            {
                envHoles = new List<int>();
                holesByEnv.Add(holes[i].EnvironemntId, envHoles);
            }
            envHoles.Add(holes[i].ID);
        }

        foreach (KeyValuePair<int, List<int>> env in holesByEnv)
        {
            EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(env.Key, env.Value);
            MonkeyDatabasesDownloadManager.Get().StartDownloadAssetBundles(env.Key, env.Value);
        }
    }
}
