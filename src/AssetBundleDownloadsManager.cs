using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

/// <summary>
/// Keeps the state of each requested bundle pack of one manifest, downloads the downloadable ones one
/// at a time by priority into the bundle cache, loads them in RAM when asked, and tells its listeners.
/// </summary>
public class AssetBundleDownloadsManager : MonoBehaviour
{
    public interface IListener
    {
        int GetPriority();
        void OnRequestReceived();
        void OnPackageDownloadStarted(string packageName);
        void OnPackageDownloadEnded(string packageName, string error);
        void OnPackageLoadFromCacheStarted(string packageName);
        void OnPackageLoadFromCacheEnded(string packageName);
        void OnPackageLoadInRAMStarted(string packageName);
        void OnPackageLoadInRAMEnded(string packageName);
        void OnCurrentRequestsCompleted(bool newContentDownloaded);
        void OnUpdateContentAllowed();
    }

    public class AssetBundlePackState
    {
        public string Name;
        public bool Downloadable;
        public bool LoadInRam;
        public bool Downloaded;
        public bool Failed;
        public int Priority;
        public int ErrorPoints;

        private int maxConsecutiveErrorsPoints = 4;
        private int smallErrorPoints = 1;
        private int bigErrorPoints = 2;

        public void SetCustomErrorPointsCriteria(int maxConsecutiveErrorsPoints, int smallErrorPoints, int bigErrorPoints)
        {
            this.maxConsecutiveErrorsPoints = maxConsecutiveErrorsPoints;
            this.smallErrorPoints = smallErrorPoints;
            this.bigErrorPoints = bigErrorPoints;
        }

        public void OnDownloadError(string error)
        {
            bool bigError = error.Contains("404") || error.Contains("Could not find");
            ErrorPoints += bigError ? bigErrorPoints : smallErrorPoints;
            Failed = ErrorPoints >= maxConsecutiveErrorsPoints;
        }
    }

    private static bool paused = false;

    protected bool defaultLoadPackageInRam = true;
    protected bool defaultDownloadPackage = true;
    protected string _kManifestName;

    private Dictionary<string, AssetBundlePackState> packStates = new Dictionary<string, AssetBundlePackState>();
    private List<IListener> listeners = new List<IListener>();
    private AssetBundlePackState currentPack;
    private AssetBundleManager.DownloadOperation currentOperation;
    private bool hasPendingRequests;
    private bool newContentDownloaded;

    protected void Awake()
    {
        GetManifestName();
    }

    protected virtual string GetManifestName()
    {
        if (_kManifestName == null)
        {
            _kManifestName = Utility.GetPlatformName();
        }
        return _kManifestName;
    }

    protected virtual void NewAssetBundlePackStateCreated(AssetBundlePackState packState)
    {
    }

    protected virtual void OnPackLoadedInRam(string packName)
    {
    }

    public static void PauseAssetBundles()
    {
        paused = true;
    }

    public static void ResumeAssetBundles()
    {
        paused = false;
    }

    public void Subscribe(IListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void Unsubscribe(IListener listener)
    {
        listeners.Remove(listener);
    }

    public bool IsSubscribed(IListener listener)
    {
        return listeners.Contains(listener);
    }

    private AssetBundlePackState GetOrCreatePackState(string packName)
    {
        AssetBundlePackState state;
        if (!packStates.TryGetValue(packName, out state))
        {
            state = new AssetBundlePackState();
            state.Name = packName;
            state.Downloadable = defaultDownloadPackage;
            state.LoadInRam = defaultLoadPackageInRam;
            packStates.Add(packName, state);
            NewAssetBundlePackStateCreated(state);
        }
        return state;
    }

    public void LoadRequest(List<string> packNames)
    {
        for (int i = 0; i < packNames.Count; i++)
        {
            GetOrCreatePackState(packNames[i]);
        }
        hasPendingRequests = true;
        Notify(l => l.OnRequestReceived());
    }

    public void SetRequestsAsDownloadable(List<string> packNames, bool downloadable)
    {
        for (int i = 0; i < packNames.Count; i++)
        {
            SetRequestAsDownloadable(packNames[i], downloadable);
        }
    }

    public void SetRequestAsDownloadable(string packName, bool downloadable)
    {
        AssetBundlePackState state = GetOrCreatePackState(packName);
        state.Downloadable = downloadable;
        if (downloadable && state.Failed)
        {
            state.Failed = false;
            state.ErrorPoints = 0;
        }
        hasPendingRequests |= downloadable;
    }

    public void SetRequestLoadInRam(string packName, bool loadInRam, bool unloadNow)
    {
        AssetBundlePackState state = GetOrCreatePackState(packName);
        state.LoadInRam = loadInRam;
        if (unloadNow)
        {
            AssetBundleManager.RemoveFromCache(GetManifestName(), packName);
            state.Downloaded = false;
        }
    }

    public void SetRequestsPriority(IListener requester, List<string> packNames, bool keepBehindOthers)
    {
        int priority = requester != null ? requester.GetPriority() : 0;
        if (!keepBehindOthers)
        {
            foreach (AssetBundlePackState state in packStates.Values)
            {
                priority = Mathf.Max(priority, state.Priority + 1);
            }
        }
        for (int i = 0; i < packNames.Count; i++)
        {
            GetOrCreatePackState(packNames[i]).Priority = priority;
        }
    }

    public void InvalidateManifest()
    {
        packStates.Clear();
        currentPack = null;
        currentOperation = null;
    }

    public bool GetIsPackDownLoaded(string packName, bool checkStateCached)
    {
        AssetBundlePackState state;
        if (packStates.TryGetValue(packName, out state) && state.Downloaded)
        {
            return true;
        }
        return checkStateCached && AssetBundleManager.IsCached(GetManifestName(), packName);
    }

    public bool GetIsPackOnDownloading(string packName, bool includeQueued)
    {
        if (currentPack != null && currentPack.Name == packName)
        {
            return true;
        }
        AssetBundlePackState state;
        return includeQueued && packStates.TryGetValue(packName, out state) && state.Downloadable && !state.Downloaded && !state.Failed;
    }

    public float GetPackageDownloadProgress(string packName)
    {
        if (GetIsPackDownLoaded(packName, true))
        {
            return 1f;
        }
        if (currentPack != null && currentPack.Name == packName && currentOperation != null)
        {
            return currentOperation.Progress;
        }
        return 0f;
    }

    protected void Update()
    {
        if (paused)
        {
            return;
        }

        if (currentPack == null)
        {
            StartNextDownload();
        }
        else if (currentOperation.IsDone)
        {
            EndCurrentDownload();
        }

        LoadDownloadedPacksInRam();
    }

    private void StartNextDownload()
    {
        AssetBundlePackState next = null;
        foreach (AssetBundlePackState state in packStates.Values)
        {
            if (state.Downloadable && !state.Downloaded && !state.Failed && (next == null || state.Priority > next.Priority))
            {
                next = state;
            }
        }

        if (next == null)
        {
            if (hasPendingRequests)
            {
                hasPendingRequests = false;
                bool newContent = newContentDownloaded;
                newContentDownloaded = false;
                Notify(l => l.OnCurrentRequestsCompleted(newContent));
                Notify(l => l.OnUpdateContentAllowed());
            }
            return;
        }

        string packName = next.Name;
        if (AssetBundleManager.IsCached(GetManifestName(), packName))
        {
            Notify(l => l.OnPackageLoadFromCacheStarted(packName));
            next.Downloaded = true;
            Notify(l => l.OnPackageLoadFromCacheEnded(packName));
            return;
        }

        AssetBundleManager.BaseDownloadingURL = ConfigurationManager.Instance.GetAssetBundlePath();
        currentPack = next;
        currentOperation = AssetBundleManager.DownloadAssetBundle(GetManifestName(), packName);
        Notify(l => l.OnPackageDownloadStarted(packName));
    }

    private void EndCurrentDownload()
    {
        AssetBundlePackState pack = currentPack;
        string error = currentOperation.Error;
        if (string.IsNullOrEmpty(error))
        {
            AssetBundleManager.StoreInCache(GetManifestName(), currentOperation);
            pack.Downloaded = true;
            pack.ErrorPoints = 0;
            newContentDownloaded = true;
        }
        else
        {
            Debug.LogWarning("Bundle " + pack.Name + " download failed: " + error);
            pack.OnDownloadError(error);
        }
        currentPack = null;
        currentOperation = null;
        Notify(l => l.OnPackageDownloadEnded(pack.Name, error));
    }

    private void LoadDownloadedPacksInRam()
    {
        foreach (AssetBundlePackState state in new List<AssetBundlePackState>(packStates.Values))
        {
            string packName = state.Name;
            if (state.Downloaded && state.LoadInRam && !AssetBundleManager.IsAssetBundleLoaded(GetManifestName(), packName)
                && AssetBundleManager.IsCached(GetManifestName(), packName))
            {
                Notify(l => l.OnPackageLoadInRAMStarted(packName));
                AssetBundleManager.PreLoadAssetBundle(GetManifestName(), packName);
                if (!AssetBundleManager.IsAssetBundleLoaded(GetManifestName(), packName))
                {
                    // The cached file is no bundle: it is dropped and the pack fails as a broken download does.
                    AssetBundleManager.RemoveFromCache(GetManifestName(), packName);
                    state.Downloaded = false;
                    state.Failed = true;
                    continue;
                }
                OnPackLoadedInRam(packName);
                Notify(l => l.OnPackageLoadInRAMEnded(packName));
            }
        }
    }

    private void Notify(System.Action<IListener> call)
    {
        IListener[] current = listeners.ToArray();
        for (int i = 0; i < current.Length; i++)
        {
            call(current[i]);
        }
    }
}
