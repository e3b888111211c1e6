using System.Collections.Generic;
using GolfAnalyticsUtils;

public partial class GolfAnalytics
{
    public void OnChestOpened(BoxCategory category, List<BoxItem> itemsWon)
    {
        List<string> items = itemsWon.ConvertAll(item => item.id + ":" + item.quantity);
        Post(EventsIds.Chest, ParamsIds.ChestType, category.ToString(), ParamsIds.ChestItems, string.Join(",", items));
    }

    public void OnShopDealDescriptionExit(Club club)
    {
        Post(EventsIds.Offer, ParamsIds.ItemId, club.Config.Id, ParamsIds.Action, "description_exit");
    }

    public void OnClubUpgradeRequested(Club club)
    {
        Post(EventsIds.Upgrade, ParamsIds.UpgradeId, club.Config.Id, ParamsIds.UpgradeAction, "requested");
    }

    public void OnCustomizationEnter(UICustomizationTabsPage.CustomizationTabs tab)
    {
        Post(EventsIds.Customization, ParamsIds.SectionEntry, tab.ToString());
    }

    public void OnCustomizationTabChange(UICustomizationTabsPage.CustomizationTabs tab)
    {
        Post(EventsIds.Customization, ParamsIds.Action, "tab_change", ParamsIds.Category, tab.ToString());
    }
}
