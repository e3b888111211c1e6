/*
 * Notified with a promo id when a promo activates, along with its bundle data, and when it
 * deactivates.
 */
namespace CyveNix.Components
{
    public interface PromoLifecycleListener
    {
        void NotifyActivation(string promoId, object bundleData);
        void NotifyDeactivation(string promoId);
    }
}
