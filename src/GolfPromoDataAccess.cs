using System.Collections.Generic;
using UnityEngine;
using CyveNix;
using CyveNix.Components;

/// <summary>
/// What the promo systems ask the game: player's products, language, platform, A/B test groups.
/// </summary>
public class GolfPromoDataAccess : PromoDataAccess
{
    private PromoAbTestData abTestData;

    public void SetAbTestData(PromoAbTestData abTestData)
    {
        this.abTestData = abTestData;
    }

    public string GetClientLanguage()
    {
        return Application.systemLanguage.ToString();
    }

    public string GetCurrentPlatform()
    {
        return Application.platform.ToString();
    }

    public string GetStringProperty(string propertyType)
    {
        return GetStringProperty(propertyType, null);
    }

    public string GetStringProperty(string propertyType, Dictionary<string, object> propertyInfo)
    {
        switch (propertyType)
        {
            case "user_id": return PlayerData.Instance.Id;
            case "language": return GetClientLanguage();
            case "platform": return GetCurrentPlatform();
            default: return string.Empty;
        }
    }

    public double GetNumberProperty(string propertyType)
    {
        switch (propertyType)
        {
            case "level": return PlayerData.Instance.ActivityDetails.Level;
            default: return 0;
        }
    }

    public string GetGroupForAbTest(string testId)
    {
        return abTestData == null ? string.Empty : abTestData.GetGroupForAbTest(testId);
    }

    public Dictionary<string, string> GetPromoAbTestEventsFromConfiguration()
    {
        return new Dictionary<string, string>();
    }

    public bool PlayerOwnsProduct(string product)
    {
        int productId;
        return int.TryParse(product, out productId) && PlayerData.Instance.UserProducts.IsProductOwned(productId);
    }
}
