using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// Downloads bundles from the bundle host (BaseDownloadingURL/platform/bundle) into the engine's
    /// bundle cache, and keeps the bundles loaded in memory, per manifest.
    /// </summary>
    public class AssetBundleManager
    {
        public class DownloadOperation
        {
            public string BundleName;
            public WWW Request;

            public bool IsDone { get { return Request.isDone; } }
            public float Progress { get { return Request.progress; } }
            public string Error { get { return Request.error; } }
        }

        public static string BaseDownloadingURL { get; set; }

        private static Dictionary<string, AssetBundle> loadedAssetBundles = new Dictionary<string, AssetBundle>();

        private static string Key(string manifestName, string bundleName)
        {
            return manifestName + ":" + bundleName;
        }

        public static string GetCachePath(string manifestName, string bundleName)
        {
            return Path.Combine(Caching.cacheFolder, manifestName, bundleName);
        }

        public static bool IsCached(string manifestName, string bundleName)
        {
            return File.Exists(GetCachePath(manifestName, bundleName));
        }

        public static DownloadOperation DownloadAssetBundle(string manifestName, string bundleName)
        {
            string url = BaseDownloadingURL + Utility.GetPlatformName() + "/" + bundleName;
            return new DownloadOperation { BundleName = bundleName, Request = new WWW(url) };
        }

        public static void StoreInCache(string manifestName, DownloadOperation operation)
        {
            string path = GetCachePath(manifestName, operation.BundleName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, operation.Request.bytes);
        }

        public static void PreLoadAssetBundle(string manifestName, string bundleName)
        {
            string key = Key(manifestName, bundleName);
            if (loadedAssetBundles.ContainsKey(key))
            {
                return;
            }
            AssetBundle bundle = AssetBundle.LoadFromFile(GetCachePath(manifestName, bundleName));
            if (bundle == null)
            {
                Debug.LogError("AssetBundleManager: bundle " + bundleName + " is not in the cache");
                return;
            }
            loadedAssetBundles.Add(key, bundle);
        }

        public static bool IsAssetBundleLoaded(string manifestName, string bundleName)
        {
            return loadedAssetBundles.ContainsKey(Key(manifestName, bundleName));
        }

        public static AssetBundle GetLoadedAssetBundle(string manifestName, string bundleName)
        {
            AssetBundle bundle;
            loadedAssetBundles.TryGetValue(Key(manifestName, bundleName), out bundle);
            return bundle;
        }

        public static void UnloadAssetBundle(string manifestName, string bundleName)
        {
            string key = Key(manifestName, bundleName);
            AssetBundle bundle;
            if (loadedAssetBundles.TryGetValue(key, out bundle))
            {
                bundle.Unload(false);
                loadedAssetBundles.Remove(key);
            }
        }

        public static void RemoveFromCache(string manifestName, string bundleName)
        {
            UnloadAssetBundle(manifestName, bundleName);
            string path = GetCachePath(manifestName, bundleName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
