using System.Collections.Generic;
using UnityEngine;
using TorroLor.MUGOlf;

/// <summary>
/// The shop: its sections (from the shop configuration, e.g. "daily_offers", "SoftCurrency", "HardCurrency") in one
/// scroller. Shown inside UIShopPage under the page's footer, or alone over a page without footer, then with its own
/// footer.
/// </summary>
public class UIShopPopup : UIPopup
{
    public static string AreaToBeShownAtStartup = string.Empty;

    [SerializeField] private UIRoyaleScroller royaleScroller;
    [SerializeField] private GameObject addedFooter;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        GolfPromoBadgeManager.Instance.OnShopEntered();
        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);

        royaleScroller.Configure(BuildSections(), string.IsNullOrEmpty(AreaToBeShownAtStartup) ? null : AreaToBeShownAtStartup);
        AreaToBeShownAtStartup = string.Empty;
    }

    private List<ScrollableAreaConfiguration> BuildSections()
    {
        bool inPage = !addedFooter.activeSelf;
        List<ScrollableAreaConfiguration> sections = new List<ScrollableAreaConfiguration>();
        foreach (ShopSectionConfig section in ConfigurationManager.Instance.ShopConfigs.ShopSections)
        {
            if (!section.ShouldExist() || !(inPage ? section.ShowInPage : section.ShowInPopup))
            {
                continue;
            }
            foreach (UIScrollableArea prefab in DatabaseHandler.GetAllResourcesOfType<UIScrollableArea>())
            {
                if (prefab.GetType().Name == section.SectionPrefabName)
                {
                    sections.Add(new ScrollableAreaConfiguration { Name = section.SectionID, Prefab = prefab, Data = section, Spacing = section.SpaceBelow });
                    break;
                }
            }
        }
        return sections;
    }

    public void ToggleAddedFooter(bool show)
    {
        addedFooter.SetActive(show);
    }

    public override void OnBackButton()
    {
        if (!addedFooter.activeSelf && UIManager.Instance.IsActiveInScene<UIShopPage>())
        {
            UIManager.Instance.Get<UIShopPage>().OnBackButton();
            return;
        }
        base.OnBackButton();
    }

    public void Signal_OnCloseRelease()
    {
        if (IsAnimating)
        {
            return;
        }
        UIManager.Instance.Hide<UIShopPopup>();
    }

    /// <summary>
    /// Scrolls to the section with the given name.
    /// </summary>
    public void AnimateToSection(string sectionName)
    {
        royaleScroller.AnimateTo(sectionName);
    }

    /// <summary>
    /// A club-card deal chosen in its description popup: bought if the balance allows, else the currency offers are shown.
    /// </summary>
    public void OnDealBought(int idxCard, Club club)
    {
        ShopCard card = Manager<DealsManager>.Instance.GetThisDealCard(idxCard);
        if (card == null)
        {
            return;
        }
        UIManager.Instance.Hide<UIShopDealDescriptionPopup>();

        bool isHard = card.GetCurrency() == "cash";
        long balance = isHard ? (long)PlayerData.Instance.CurrenciesData.HardCurrency : (long)PlayerData.Instance.CurrenciesData.SoftCurrency;
        if (card.GetPrice() > balance)
        {
            AnimateToSection(isHard ? "HardCurrency" : "SoftCurrency");
            return;
        }
        Manager<DealsManager>.Instance.BuyDealCardRequest(idxCard, club);
    }
}
