/*
 * Notified with both the promo system id and the promo id when a promo activates or deactivates.
 */
namespace CyveNix
{
    public interface PromoSystemContainerListener
    {
        void NotifyActivation(string promoSystemId, string promoId);
        void NotifyDeactivation(string promoSystemId, string promoId);
    }
}
