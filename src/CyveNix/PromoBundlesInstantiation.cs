/*
 * Handles promo activation, which brings a bundle id and data, and deactivation, keyed by promo
 * system id and promo id, plus Reset.
 */
namespace CyveNix
{
    public interface PromoBundlesInstantiation
    {
        void Reset();
        void OnPromoActivated(string promoSystemId, string promoId, string bundleId, object bundleData);
        void OnPromoDeactivated(string promoSystemId, string promoId);
    }
}
