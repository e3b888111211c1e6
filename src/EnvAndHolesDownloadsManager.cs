/*
 * Drives downloading, loading and unloading of environment and hole asset bundles on top of
 * AssetBundleDownloadsManager. Bundle names are built from each environment's scene name: the
 * environment, its holes and its shared bundles. Every query, preload or unload rebuilds that list
 * through GetBundleNames or GetSharedBundleNames. Once the configuration is processed,
 * environments with auto-download rules are queued. Bundle changes are only recorded by the static
 * OnBundlesChangedForEnvs and applied later by CheckIfBundlesAreChanged. Error-point criteria are
 * kept here and pushed into each newly created pack state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using AssetBundles;

public class EnvAndHolesDownloadsManager : AssetBundleDownloadsManager
{    
    /// <summary>
    /// Singleton reference: assigned in Awake, cleared in OnDestroy, and looked up again by Get if
    /// it is null.
    /// </summary>
    static private EnvAndHolesDownloadsManager instance = null;

    /// <summary>
    /// Set by OnBundlesChangedForEnvs and cleared only after CheckIfBundlesAreChanged has processed
    /// the change.
    /// </summary>
    private static bool flagOnBundlesChangedForEnvs = false;

    /// <summary>
    /// Overwritten, not merged, if OnBundlesChangedForEnvs is called twice before the next check,
    /// so only the latest ID list is processed.
    /// </summary>
    private static string cachedCommaSeparatedEnvIDs;

    /// <summary>
    /// These three values match SetCustomErrorPointsCriteriaDefault and only affect pack states
    /// created after they are set.
    /// </summary>
    private int maxConsecutiveErrorsPoints = 4;

    private int smallErrorPoints = 1;

    private int bigErrorPoints = 2;

    private void Awake()
    {
        instance = this;
        // Both defaults are assigned before base.Awake runs, so any use of them inside the base
        // Awake sees false.
        defaultLoadPackageInRam = false;
        defaultDownloadPackage = false;
        base.Awake();
    }

    private void Start()
    {
        ConfigurationManager.Instance.ConfigurationFileProcessed += this.OnConfigurationFileProcessed;

        SetCustomErrorPointsCriteriaDefault();
    }

    protected void OnDestroy()
    {
        instance = null;
    }

    //static method to get the singleton
    static public EnvAndHolesDownloadsManager Get()
    {
        if (null == instance)
        {
            // Covers calls made before this object's Awake or after OnDestroy; the result can
            // still be null if no such component exists.
            instance = GameObject.FindObjectOfType<EnvAndHolesDownloadsManager>();
        }
        return instance;
    }

    protected override string GetManifestName()
    {
        if (_kManifestName == null)
        {
            // Cached in the base field _kManifestName; the preload, load-check and unload methods
            // below read that field directly rather than calling this method.
            _kManifestName = AssetBundles.Utility.GetPlatformName() + "_tiers_holes";
        }
        return _kManifestName;
    }

    private void OnConfigurationFileProcessed()
    {
        // Wi-Fi is taken as local-area reachability and sampled once, when the configuration
        // finishes processing.
        bool bIsOnWifi = (UnityEngine.Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);

        List<string> bundlesToSetAsDownloadable = new List<string>();
        foreach (var env in ConfigurationManager.Instance.HolesConfigs.EnvConfigByID)
        {
            var downloadRule = env.Value.DownloadRule;
            // Only the two external auto-download rules queue bundles; every other rule is skipped
            // here. Local environments would yield no names anyway.
            if (downloadRule == BundleDownloadRule.ExternalAutoDownloadAlways)
            {
                bundlesToSetAsDownloadable.AddRange(Get().GetBundleNames(env.Value.ID));
            }
            else if (downloadRule == BundleDownloadRule.ExternalAutoDownloadWifi && bIsOnWifi)
            {
                bundlesToSetAsDownloadable.AddRange(Get().GetBundleNames(env.Value.ID));
            }
        }
        if (bundlesToSetAsDownloadable.Count > 0)
        {
            // The request is loaded first and then marked downloadable, the same order
            // StartDownloadAssetBundles uses.
            LoadRequest(bundlesToSetAsDownloadable);
            SetRequestsAsDownloadable(bundlesToSetAsDownloadable, true);
        }
    }

    /// <summary>
    /// Example: scene "Forest" with hole prefabs "Hole01" and "Hole02" and holesList {ID of Hole01}
    /// gives ["forest/forest", "forest/hole01"]. A null holesList includes every hole, an empty
    /// list gives only the environment bundle, and an unknown or Local environment gives an empty
    /// list.
    /// </summary>
    public List<string> GetBundleNames(int envId, List<int> holesList = null)
    {
        List<string> bundleNames = new List<string>();

        var envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null && envConfig.DownloadRule != BundleDownloadRule.Local)
        {
            String sceneName = envConfig.SceneName.ToLowerInvariant();
            bundleNames.Add(sceneName + "/" + sceneName);

            List<HoleConfig> holeConfigsOfEnv = ConfigurationManager.Instance.HolesConfigs.GetHoleConfigsByEnvId(envId);
            if (holeConfigsOfEnv != null)
            {
                foreach (HoleConfig holeConfig in holeConfigsOfEnv)
                {
                    if (holesList == null
                        || holesList.Contains(holeConfig.ID))
                    {
                        bundleNames.Add(sceneName + "/" + holeConfig.HolePrefabName.ToLowerInvariant());
                    }
                }
            }
        }

        return bundleNames;
    }

    /// <summary>
    /// For a non-Local environment with scene "Forest" this returns ["shared",
    /// "forest/forest_shared"], always in that order.
    /// </summary>
    public List<string> GetSharedBundleNames(int envId)
    {
        List<string> bundleNames = new List<string>();

        var envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null && envConfig.DownloadRule != BundleDownloadRule.Local)
        {
            bundleNames.Add("shared");
            String envBundleName = envConfig.SceneName.ToLowerInvariant();
            bundleNames.Add(envBundleName + "/" + envBundleName + "_shared");
        }

        return bundleNames;
    }

    public static void OnBundlesChangedForEnvs(string commaSeparatedEnvIDs)
    {
        // Ignored when no instance exists; otherwise the change is only recorded here and applied
        // by CheckIfBundlesAreChanged.
        if (instance == null)
        {
            return;
        }

        cachedCommaSeparatedEnvIDs = commaSeparatedEnvIDs;
        flagOnBundlesChangedForEnvs = true;
    }

    private void OnBundlesChanged()
    {
        // With no IDs nothing is unloaded, but the caller still clears the flag.
        if (string.IsNullOrEmpty(cachedCommaSeparatedEnvIDs))
            return;

        string commaSeparatedEnvIDs = cachedCommaSeparatedEnvIDs;
        var databaseToUnload = DatabaseHandler.GetDatabaseOfType<MonkeyDatabaseByHoleList>();
        string[] envStringIDS = commaSeparatedEnvIDs.Split(',');
        for (int i = 0; i < envStringIDS.Length; ++i)
        {
            // On a failed parse envId is 0, which passes the check below.
            int.TryParse(envStringIDS[i], out int envId);
            if (envId >= 0)
            {
                var changedEnv = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
                // Drops the monkey database data tied to this environment's scene before its
                // bundles are reset.
                databaseToUnload.UnloadForEnv(changedEnv.SceneName);

                var changedBundles = instance.GetBundleNames(envId);
                for (int j = 0; j < changedBundles.Count; ++j)
                {
                    // Each environment and hole bundle is marked not downloadable and not loaded
                    // in RAM, so later requests start over.
                    instance.SetRequestAsDownloadable(changedBundles[j], false);
                    instance.SetRequestLoadInRam(changedBundles[j], false, true);
                }

                var changedDatabaseBundles = MonkeyDatabasesDownloadManager.Instance.GetBundleNames(envId);
                for (int j = 0; j < changedDatabaseBundles.Count; ++j)
                {
                    var bundleName = changedDatabaseBundles[j];
                    MonkeyDatabasesDownloadManager.Instance.SetRequestAsDownloadable(bundleName, false);
                    // Database bundles use the same reset, but with false as the last argument
                    // instead of true.
                    MonkeyDatabasesDownloadManager.Instance.SetRequestLoadInRam(bundleName, false, false);
                }
            }
        }
        // Runs once after all listed environments: hole references are released and both managers'
        // manifests are invalidated.
        StageManager.Instance.UnloadHolesRef();
        instance.InvalidateManifest();
        MonkeyDatabasesDownloadManager.Instance.InvalidateManifest();
    }

    public static bool AreBundlesChanged()
    {
        return flagOnBundlesChangedForEnvs;
    }

    public void CheckIfBundlesAreChanged()
    {
        if (flagOnBundlesChangedForEnvs)
        {
            // The change is applied before the flag is cleared.
            OnBundlesChanged();
            flagOnBundlesChangedForEnvs = false;
        }
    }

    public void StartDownloadAssetBundles(int envId, List<int> holesList = null)
    {
        // holesList narrows which hole bundles are requested; the environment bundle is always
        // included.
        List<string> bundles = GetBundleNames(envId, holesList);
        if (bundles.Count > 0)
        {
            LoadRequest(bundles);
            SetRequestsAsDownloadable(bundles, true);
        }
    }

    public void PrioritizeLuckyShotHole(int envID, int holeID)
    {
        List<int> holesList = new List<int> { holeID };
        // The list also contains the environment bundle, so both it and the chosen hole's bundle
        // receive the new priority.
        List<string> bundles = GetBundleNames(envID, holesList);
        if (bundles.Count > 0)
        {
            SetRequestsPriority(null, bundles, false);
        }
    }

    public bool IsDownloaded(String bundleName, bool checkStateChached = true)
    {
        return GetIsPackDownLoaded(bundleName, checkStateChached);
    }

    /// <summary>
    /// Coroutine: each shared bundle is preloaded and polled once per frame until loaded before the
    /// next starts, so "shared" finishes before the environment's own shared bundle.
    /// </summary>
    public System.Collections.IEnumerator LoadSharedAssetBundlesSequentially(int envId)
    {
        List<String> bundles = GetSharedBundleNames(envId);
        if (bundles.Count > 0)
        {
            int tot = bundles.Count;
            for (int i = 0; i < tot; i++)
            {
                string bundleName = bundles[i];
                AssetBundleManager.PreLoadAssetBundle(_kManifestName, bundleName);
                while (!AssetBundleManager.IsAssetBundleLoaded(_kManifestName, bundleName))
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Starts every shared preload at once without waiting; AreSharedAssetBundlesLoadedInRam can be
    /// polled to see when they are ready.
    /// </summary>
    public void PreLoadSharedAssetBundles(int envId)
    {
        List<String> bundles = GetSharedBundleNames(envId);
        if (bundles.Count > 0)
        {
            for (int i = 0, count = bundles.Count; i < count; ++i)
            {
                AssetBundleManager.PreLoadAssetBundle(_kManifestName, bundles[i]);
            }
        }
    }

    /// <summary>
    /// Returns true for Local or unknown environments, which have no shared bundles to wait for.
    /// </summary>
    public bool AreSharedAssetBundlesLoadedInRam(int envId)
    {
        var envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null
            && envConfig.DownloadRule != BundleDownloadRule.Local)
        {
            List<String> bundles = GetSharedBundleNames(envId);
            for (int i = 0, count = bundles.Count; i < count; ++i)
            {
                if (!AssetBundleManager.IsAssetBundleLoaded(_kManifestName, bundles[i]))
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void UnloadSharedBundles(int envId)
    {
        var envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null
            && envConfig.DownloadRule != BundleDownloadRule.Local)
        {
            List<String> bundles = GetSharedBundleNames(envId);
            for (int i = 0, count = bundles.Count; i < count; ++i)
            {
                AssetBundleManager.UnloadAssetBundle(_kManifestName, bundles[i]);
            }
        }
    }

    public void SetCustomErrorPointsCriteriaDefault()
    {
        SetCustomErrorPointsCriteria(4, 1, 2);
    }

    public void SetCustomErrorPointsCriteriaTutorial()
    {
        // Tutorial thresholds are far higher than the defaults (1000 and 100 instead of 4 and 2).
        SetCustomErrorPointsCriteria(1000, 1, 100);
    }

    private void SetCustomErrorPointsCriteria(int maxConsecutiveErrorsPoints, int smallErrorPoints, int bigErrorPoints)
    {
        this.maxConsecutiveErrorsPoints = maxConsecutiveErrorsPoints;
        this.smallErrorPoints = smallErrorPoints;
        this.bigErrorPoints = bigErrorPoints;
    }

    protected override void NewAssetBundlePackStateCreated(AssetBundleDownloadsManager.AssetBundlePackState packState)
    {
        // The criteria are applied before the base handling of the new pack state.
        packState.SetCustomErrorPointsCriteria(maxConsecutiveErrorsPoints, smallErrorPoints, bigErrorPoints);
        base.NewAssetBundlePackStateCreated(packState);
    }

    /// <summary>
    /// True for Local or unknown environments, and false as soon as any listed bundle is not
    /// downloaded.
    /// </summary>
    public bool AreAssetBundlesDownloaded(int envId, List<int> holesList = null, bool checkStateChached = true)
    {
        var envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null
            && envConfig.DownloadRule != BundleDownloadRule.Local)
        {
            List<string> bundles = GetBundleNames(envId, holesList);
            for (int i = 0, count = bundles.Count; i < count; ++i)
            {
                if (!IsDownloaded(bundles[i], checkStateChached))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the plain average of per-bundle progress, e.g. two bundles at 1.0 and 0.5 give 0.75.
    /// Local, unknown or bundle-less environments report 1.
    /// </summary>
    public float GetAssetBundlesLoadProgress(int envId, List<int> holesList = null)
    {
        var envConfig =ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null
            && envConfig.DownloadRule != BundleDownloadRule.Local)
        {
            List<string> bundles = GetBundleNames(envId, holesList);
            if (bundles.Count == 0) return 1;
            float totalProgress = 0;
            int bundlesCount = bundles.Count;
            for (int i = 0; i < bundlesCount; i++)
            {
                totalProgress += GetPackageDownloadProgress(bundles[i]);
            }
            return totalProgress / bundlesCount;
        }
        return 1;
    }

    public bool HasBundles(int envId, List<int> holesList = null)
    {
        List<string> bundles = GetBundleNames(envId, holesList);
        return bundles.Count > 0;
    }

    /// <summary>
    /// Weights room progress against monkey database progress. With both present the room counts
    /// 3/4, with only monkey bundles it counts 0, otherwise 1. Example: room 0.8 and monkeys 0.4
    /// with both present gives 0.8·0.75 + 0.4·0.25 = 0.7.
    /// </summary>
    public float GetAssetBundlesLoadProgressWithMonkeys(int envId, List<int> holesList = null)
    {
        float ratioRoom = 0f;
        float progressRoom = 0f;
        float progressMonkeys = 0f;

        bool hasBundles = HasBundles(envId, holesList);
        bool hasMonkeyBundles = MonkeyDatabasesDownloadManager.Get().HasBundles(envId, holesList);

        if (hasBundles && hasMonkeyBundles)
        {
            ratioRoom = 3f / 4f;
        }
        else if (hasMonkeyBundles)
        {
            ratioRoom = 0f;
        }
        else
        {
            ratioRoom = 1f;
        }

        progressRoom = GetAssetBundlesLoadProgress(envId, holesList);
        progressMonkeys = MonkeyDatabasesDownloadManager.Get().GetAssetBundlesLoadProgress(envId, holesList);

        return progressRoom * ratioRoom + progressMonkeys * (1f - ratioRoom);
    }

    /// <summary>
    /// True if any listed bundle reports it is downloading; Local or unknown environments always
    /// give false.
    /// </summary>
    public bool AreAssetBundlesDownloading(int envId, List<int> holesList = null)
    {
        var envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null
            && envConfig.DownloadRule != BundleDownloadRule.Local)
        {
            List<string> bundles = GetBundleNames(envId, holesList);
            for (int i = 0, count = bundles.Count; i < count; ++i)
            {
                if (GetIsPackOnDownloading(bundles[i], false))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
