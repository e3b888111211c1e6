/*
 * Called with a bundle id and its untyped data once that bundle is ready.
 */
namespace CyveNix
{
    public interface PromoBundlesDownloaderListener
    {
        void OnPromoBundleReady(string bundleId, object bundleData);
    }
}
