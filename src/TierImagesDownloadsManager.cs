using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

public class TierImagesDownloadsManager : AssetBundleDownloadsManager
{
    private static TierImagesDownloadsManager instance = null;

    private Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    private new void Awake()
    {
        instance = this;
        base.Awake();
    }

    private void Start()
    {
        ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigurationFileProcessed;
    }

    protected void OnDestroy()
    {
        instance = null;
    }

    public static TierImagesDownloadsManager Get()
    {
        if (null == instance)
        {
            instance = GameObject.FindObjectOfType<TierImagesDownloadsManager>();
        }
        return instance;
    }

    protected override string GetManifestName()
    {
        if (_kManifestName == null)
        {
            _kManifestName = Utility.GetPlatformName() + "_tiers_images";
        }
        return _kManifestName;
    }

    private void OnConfigurationFileProcessed()
    {
        List<string> packages = new List<string>();
        foreach (TierConfig tierConfig in ConfigurationManager.Instance.TiersConfigs.TiersConfigByID.Values)
        {
            if (!string.IsNullOrEmpty(tierConfig.PackageName) && !packages.Contains(tierConfig.PackageName))
            {
                packages.Add(tierConfig.PackageName);
            }
        }
        if (packages.Count > 0)
        {
            LoadRequest(packages);
            SetRequestsAsDownloadable(packages, true);
        }
    }

    public Sprite GetLogoSprite(string packageName)
    {
        return GetSprite(packageName, packageName + "_logo");
    }

    public Sprite GetSnapSprite(string packageName)
    {
        return GetSprite(packageName, packageName + "_snap");
    }

    private Sprite GetSprite(string packageName, string spriteName)
    {
        Sprite sprite;
        if (sprites.TryGetValue(spriteName, out sprite))
        {
            return sprite;
        }
        AssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(GetManifestName(), packageName);
        if (bundle == null)
        {
            return null;
        }
        sprite = bundle.LoadAsset<Sprite>(spriteName);
        sprites.Add(spriteName, sprite);
        return sprite;
    }
}
