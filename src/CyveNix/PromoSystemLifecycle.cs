using System.Collections.Generic;
using CyveNix.Components;
using CyveNix.FoundationData;

namespace CyveNix
{
	/// <summary>
	/// Follows the promos of one promo system over time: on every update it compares the promos alive now with
	/// the ones alive before (PromoStateChangesDetector), requests the bundles of the new ones and notifies the
	/// listeners of activations (once the bundle is ready) and deactivations.
	/// </summary>
	public class PromoSystemLifecycle : PromoBundlesDownloaderListener
	{
		private PromoBundlesDownloader bundlesDownloader;
		private PromoSystem promoSystem;
		private List<PromoLifecycleListener> listeners = new List<PromoLifecycleListener>();
		private List<PromoDefinition> alivePromos = new List<PromoDefinition>();
		private List<PromoDefinition> activePromos = new List<PromoDefinition>();

		public PromoSystemLifecycle(PromoBundlesDownloader bundlesDownloader)
		{
			this.bundlesDownloader = bundlesDownloader;
			if (bundlesDownloader != null)
			{
				bundlesDownloader.AddListener(this);
			}
		}

		public void Reset()
		{
			alivePromos.Clear();
			activePromos.Clear();
		}

		public void SetPromoSystem(PromoSystem promoSystem)
		{
			this.promoSystem = promoSystem;
		}

		public void AddActivationListener(PromoLifecycleListener listener)
		{
			if (!listeners.Contains(listener))
			{
				listeners.Add(listener);
			}
		}

		public void Initialize(double timestamp)
		{
			Update(timestamp);
		}

		public void RestartWithNewPromoSystem(PromoSystem promoSystem, double timestamp)
		{
			SetPromoSystem(promoSystem);
			Update(timestamp);
		}

		public void Update(double timestamp)
		{
			promoSystem.SetCurrentTimestamp(timestamp);
			List<PromoDefinition> currentlyAlive = promoSystem.GetAlivePromos();
			PromoStateChangesDetector detector = new PromoStateChangesDetector(alivePromos, currentlyAlive);
			alivePromos = currentlyAlive;

			foreach (PromoDefinition ended in detector.GetJustEnded())
			{
				Deactivate(ended);
			}

			foreach (PromoDefinition born in detector.GetJustBorn())
			{
				if (string.IsNullOrEmpty(born.BundleId) || bundlesDownloader == null)
				{
					Activate(born, null);
				}
				else if (bundlesDownloader.IsBundleAvailable(born.BundleId))
				{
					Activate(born, bundlesDownloader.GetBundleForBundleId(born.BundleId));
				}
				else
				{
					bundlesDownloader.RequestBundle(born.BundleId);
				}
			}
		}

		void PromoBundlesDownloaderListener.OnPromoBundleReady(string bundleId, object bundleData)
		{
			foreach (PromoDefinition promo in new List<PromoDefinition>(alivePromos))
			{
				if (promo.BundleId == bundleId && !IsPromoActive(promo.PromoId))
				{
					Activate(promo, bundleData);
				}
			}
		}

		private void Activate(PromoDefinition promo, object bundleData)
		{
			activePromos.Add(promo);
			foreach (PromoLifecycleListener listener in listeners)
			{
				listener.NotifyActivation(promo.PromoId, bundleData);
			}
		}

		private void Deactivate(PromoDefinition ended)
		{
			if (!string.IsNullOrEmpty(ended.BundleId) && bundlesDownloader != null)
			{
				bundlesDownloader.RequestBundleUnload(ended.BundleId);
			}

			string promoId = ended.PromoId;
			if (activePromos.RemoveAll(p => p.PromoId == promoId) == 0)
			{
				return;
			}
			foreach (PromoLifecycleListener listener in listeners)
			{
				listener.NotifyDeactivation(promoId);
			}
		}

		public bool IsPromoActive(string promoId)
		{
			return activePromos.Exists(p => p.PromoId == promoId);
		}

		public PromoDefinition GetPromoDefinition(string promoId)
		{
			PromoDefinition promo = alivePromos.Find(p => p.PromoId == promoId);
			return promo ?? PromoDefinition.NullObjectPromoDefinition;
		}

		public int GetNumActivePromos()
		{
			return activePromos.Count;
		}

		public List<string> GetActivePromosIds()
		{
			return activePromos.ConvertAll(p => p.PromoId);
		}
	}
}
