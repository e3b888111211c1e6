/*
 * Supplies promo logic with client data: the A/B test group for a test, language, platform, named
 * string and number properties, A/B test events from configuration, and whether the player owns a
 * product.
 */
using System.Collections.Generic;

namespace CyveNix.Components
{
    public interface PromoDataAccess
    {
        void SetAbTestData(PromoAbTestData abTestData);
        string GetClientLanguage();
        string GetCurrentPlatform();
        string GetStringProperty(string propertyType);
        /// <summary>
        /// This overload adds a string-keyed dictionary of extra information to the property
        /// lookup.
        /// </summary>
        string GetStringProperty(string propertyType, Dictionary<string, object> propertyInfo);
        double GetNumberProperty (string propertyType);
        string GetGroupForAbTest(string testId);

        Dictionary<string, string> GetPromoAbTestEventsFromConfiguration();
        bool PlayerOwnsProduct(string product);
    }
}
