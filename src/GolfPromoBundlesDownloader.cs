using System.Collections.Generic;
using UnityEngine;
using CyveNix;

/// <summary>
/// Loads the graphics bundle of a promo (Resources/promos/&lt;bundleId&gt;) and hands it to the promo systems.
/// </summary>
public class GolfPromoBundlesDownloader : PromoBundlesDownloader
{
    private const string BundlesFolder = "promos/";

    private Dictionary<string, Object> loadedBundles = new Dictionary<string, Object>();

    protected override void TriggerDownload(string bundleId)
    {
        Object bundle = Resources.Load(BundlesFolder + bundleId);
        loadedBundles[bundleId] = bundle;
        OnBundleDownloaded(bundleId, bundle);
    }

    protected override void TriggerUnload(string bundleId)
    {
        Object bundle;
        if (loadedBundles.TryGetValue(bundleId, out bundle) && bundle != null)
        {
            Resources.UnloadAsset(bundle);
        }
        loadedBundles.Remove(bundleId);
    }
}
