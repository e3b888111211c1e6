using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TorroLor.MUGOlf;

/// <summary>
/// The shop: one scroller whose content holds a section per offer group (named e.g. "HardCurrency", "SoftCurrency",
/// "Pom", "Promo"). Shown inside UIShopPage under the page's footer, or alone over a page without footer, then with its
/// own footer.
/// </summary>
public class UIShopPopup : UIPopup
{
    public static string AreaToBeShownAtStartup = string.Empty;

    [SerializeField] private ScrollRect scroller;
    [SerializeField] private GameObject addedFooter;
    [SerializeField] private float sectionAnimationTime = 0.4f;

    private Coroutine sectionAnimation;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        GolfPromoBadgeManager.Instance.OnShopEntered();
        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);

        if (!string.IsNullOrEmpty(AreaToBeShownAtStartup))
        {
            AnimateToSection(AreaToBeShownAtStartup);
            AreaToBeShownAtStartup = string.Empty;
        }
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
        Transform section = GameUtils.FindChildRecursive(scroller.content, sectionName);
        if (section == null)
        {
            return;
        }
        RectTransform sectionRT = section as RectTransform;
        float scrollable = Mathf.Max(scroller.content.sizeDelta.y - scroller.viewport.rect.height, 1f);
        float target = 1f - Mathf.Clamp01(-sectionRT.anchoredPosition.y / scrollable);
        if (sectionAnimation != null)
        {
            StopCoroutine(sectionAnimation);
        }
        sectionAnimation = StartCoroutine(ScrollTo(target));
    }

    private IEnumerator ScrollTo(float target)
    {
        float start = scroller.verticalNormalizedPosition;
        float elapsed = 0f;
        while (elapsed < sectionAnimationTime)
        {
            elapsed += Time.unscaledDeltaTime;
            scroller.verticalNormalizedPosition = Mathf.SmoothStep(start, target, elapsed / sectionAnimationTime);
            yield return null;
        }
        scroller.verticalNormalizedPosition = target;
        sectionAnimation = null;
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
