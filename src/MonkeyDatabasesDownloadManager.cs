using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

public class MonkeyDatabasesDownloadManager : AssetBundleDownloadsManager
{
    public static MonkeyDatabasesDownloadManager Instance { get { return Get(); } }

    private static MonkeyDatabasesDownloadManager instance = null;

    private new void Awake()
    {
        instance = this;
        base.Awake();
    }

    protected void OnDestroy()
    {
        instance = null;
    }

    public static MonkeyDatabasesDownloadManager Get()
    {
        if (null == instance)
        {
            instance = GameObject.FindObjectOfType<MonkeyDatabasesDownloadManager>();
        }
        return instance;
    }

    protected override string GetManifestName()
    {
        if (_kManifestName == null)
        {
            _kManifestName = Utility.GetPlatformName() + "_monkeys";
        }
        return _kManifestName;
    }

    public List<string> GetBundleNames(int envId, List<int> holesList = null)
    {
        List<string> bundleNames = new List<string>();
        List<HoleConfig> holeConfigsOfEnv = ConfigurationManager.Instance.HolesConfigs.GetHoleConfigsByEnvId(envId);
        if (holeConfigsOfEnv != null)
        {
            foreach (HoleConfig holeConfig in holeConfigsOfEnv)
            {
                if (holeConfig.DownloadBotsAssetBundle && (holesList == null || holesList.Contains(holeConfig.ID)))
                {
                    bundleNames.Add(holeConfig.BotsAssetBundleName.ToLowerInvariant());
                }
            }
        }
        return bundleNames;
    }

    public bool HasBundles(int envId, List<int> holesList = null)
    {
        return GetBundleNames(envId, holesList).Count > 0;
    }

    public void StartDownloadAssetBundles(int envId, List<int> holesList = null)
    {
        List<string> bundles = GetBundleNames(envId, holesList);
        if (bundles.Count > 0)
        {
            LoadRequest(bundles);
            SetRequestsAsDownloadable(bundles, true);
        }
    }

    public bool AreAssetBundlesDownloaded(int envId, List<int> holesList = null)
    {
        List<string> bundles = GetBundleNames(envId, holesList);
        for (int i = 0; i < bundles.Count; i++)
        {
            if (!GetIsPackDownLoaded(bundles[i], true))
            {
                return false;
            }
        }
        return true;
    }

    public bool AreAssetBundlesLoaded(int envId, List<int> holesList = null)
    {
        List<string> bundles = GetBundleNames(envId, holesList);
        for (int i = 0; i < bundles.Count; i++)
        {
            if (!AssetBundleManager.IsAssetBundleLoaded(GetManifestName(), bundles[i]))
            {
                return false;
            }
        }
        return true;
    }

    public bool AreAssetBundlesDownloading(int envId, List<int> holesList = null)
    {
        List<string> bundles = GetBundleNames(envId, holesList);
        for (int i = 0; i < bundles.Count; i++)
        {
            if (GetIsPackOnDownloading(bundles[i], false))
            {
                return true;
            }
        }
        return false;
    }

    public float GetAssetBundlesLoadProgress(int envId, List<int> holesList = null)
    {
        List<string> bundles = GetBundleNames(envId, holesList);
        if (bundles.Count == 0)
        {
            return 1f;
        }
        float totalProgress = 0f;
        for (int i = 0; i < bundles.Count; i++)
        {
            totalProgress += GetPackageDownloadProgress(bundles[i]);
        }
        return totalProgress / bundles.Count;
    }

    protected override void OnPackLoadedInRam(string packName)
    {
        AssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(GetManifestName(), packName);
        MonkeyDatabaseByHole[] holeDatabases = bundle.LoadAllAssets<MonkeyDatabaseByHole>();
        MonkeyDatabaseByHoleList wrapper = DatabaseHandler.GetDatabaseOfType<MonkeyDatabaseByHoleList>();
        for (int i = 0; i < holeDatabases.Length; i++)
        {
            wrapper.Add(holeDatabases[i]);
        }
    }
}
