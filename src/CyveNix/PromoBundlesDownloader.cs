using System;
using System.Collections.Generic;

namespace CyveNix
{
	/// <summary>
	/// Class that controls the download and unloading of promotion bundles. When a bundle is downloaded,
	/// the registered listeners have their OnPromoBundleReady() method called.
	/// </summary>
	public abstract class PromoBundlesDownloader
	{
		/// <summary>
		/// Ids requested but not yet delivered or unloaded. Contains checks keep each id at most
		/// once.
		/// </summary>
		private List<string> downloadsInProgress = new List<string>();

		private List<string> bundlesToUnload = new List<string>();

		private Dictionary<string, object> bundlesByBundleId = new Dictionary<string, object>();

		private List<PromoBundlesDownloaderListener> activeListeners = new List<PromoBundlesDownloaderListener>();

		protected PromoBundlesDownloader()
		{
		}

		public void AddListener(PromoBundlesDownloaderListener listener)
		{
			if(!activeListeners.Contains(listener))
			{
				activeListeners.Add(listener);
			}
		}
		
		public List<string> GetDownloadsInProgress()
		{
			// Returns a copy, so callers cannot alter the in-progress set.
			return new List<string>(downloadsInProgress);
		}
		
		/// <summary>
		/// Returns whether a bundle has already been downloaded or not.
		/// </summary>
		/// <returns>True or false.</returns>
		/// <param name="bundleId">The ID of the bundle</param>
		public bool IsBundleAvailable(string bundleId)
		{
			// A stored null counts as not available.
			return bundlesByBundleId.ContainsKey(bundleId) && bundlesByBundleId[bundleId] != null;
		}
		
		/// <summary>
		/// Gets a bundle for the supplied bundleId. This method returns null, if there is no
		/// bundle for such ID, or if the bundle hasn't yet been downloaded.
		/// </summary>
		/// <returns>Bundle data. As this is a decoupled system for working with any
		/// kind of bundles considering the underlying platform, this class does not explicitly
		/// say what is the type of the data, since it doesn't need to know.</returns>
		/// <param name="bundleId">The ID of the bundle.</param>
		public object GetBundleForBundleId(string bundleId)
		{
			if(bundlesByBundleId.ContainsKey(bundleId))
			{
				return bundlesByBundleId[bundleId];
			}
			return null;
		}
		
		/// <summary>
		/// Requests a bundle to be downloaded by this PromoBundlesDownloader. Download requests
		/// for bundles that are already in progress don't trigger new requests.
		/// </summary>
		/// <param name="bundleId">The ID of the bundle.</param>
		public void RequestBundle(string bundleId)
		{
			// A new request cancels a pending deferred unload. The bundle is then kept when its
			// download finishes.
			if(ShouldUnloadBundle(bundleId))
			{
				bundlesToUnload.Remove(bundleId);
			}
			
			// A bundle already downloaded is not in progress, so it is fetched again and its
			// stored data replaced.
			if(!DownloadIsInProgress(bundleId))
			{
				downloadsInProgress.Add(bundleId);
				TriggerDownload(bundleId);
			}
		}
		
		/// <summary>
		/// Requests a bundle to be unloaded. If the bundle is currently
		/// being downloaded, the unloading will occur right after the download
		/// is completed.
		/// </summary>
		/// <param name="bundleId">The ID of the bundle.</param>
		public void RequestBundleUnload(string bundleId)
		{
			if(DownloadIsInProgress(bundleId))
			{
				// The unload is deferred, and OnBundleDownloaded performs it instead of storing
				// the data.
				bundlesToUnload.Add(bundleId);
				return;
			}
			
			UnloadBundle(bundleId);
		}
		
		private bool DownloadIsInProgress(string bundleId)
		{
			return downloadsInProgress.Contains(bundleId);
		}
		
		private void UnloadBundle(string bundleId)
		{
			if(ShouldUnloadBundle(bundleId))
			{
				bundlesToUnload.Remove(bundleId);
			}
			
			// TriggerUnload is called even if the bundle was never downloaded or stored.
			TriggerUnload(bundleId);
			downloadsInProgress.Remove(bundleId);
			
			if(bundlesByBundleId.ContainsKey(bundleId))
			{
				bundlesByBundleId[bundleId] = null;
				bundlesByBundleId.Remove(bundleId);
			}
		}
		
		/// <summary>
		/// Called by the platform specific code for after a bundle has been downloaded.
		/// </summary>
		public void OnBundleDownloaded(string bundleId, object bundleData)
		{
			// Removed from in-progress before the unload check, so the id can be requested afresh
			// afterwards.
			downloadsInProgress.Remove(bundleId);
			if(ShouldUnloadBundle(bundleId))
			{
				// The data from a cancelled download is neither stored nor passed to listeners.
				UnloadBundle(bundleId);
				return;
			}
			
			SaveBundle(bundleId, bundleData);
			
			// Listeners run synchronously in registration order. Adding a listener from inside
			// this callback modifies the list during foreach, which throws
			// InvalidOperationException.
			foreach(PromoBundlesDownloaderListener listener in activeListeners)
			{
				listener.OnPromoBundleReady(bundleId, bundleData);
			}
		}
		
		private bool ShouldUnloadBundle(string bundleId)
		{
			return bundlesToUnload.Contains(bundleId);
		}
		
		private void SaveBundle(string bundleId, object bundleData)
		{
			if(bundlesByBundleId.ContainsKey(bundleId))
			{
				bundlesByBundleId[bundleId] = bundleData;
			}
			else
			{
				bundlesByBundleId.Add (bundleId, bundleData);
			}
		}
		
		protected abstract void TriggerDownload(string bundleId);
		protected abstract void TriggerUnload(string bundleId);
	}
}
