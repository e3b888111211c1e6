using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A club tile: icon, level, card progress to the next level, stats, equipped mark and the
/// upgrade button (upgrade request to the server, price spent when it succeeds).
/// </summary>
public class UIClubItem : MonoBehaviour
{
    [SerializeField] private Text tfName;
    [SerializeField] private Text tfLevel;
    [SerializeField] private Image icon;
    [SerializeField] private Image expBar;
    [SerializeField] private Text tfExp;
    [SerializeField] private GameObject equippedObj;
    [SerializeField] private GameObject selectedObj;
    [SerializeField] private GameObject lockedObj;
    [SerializeField] private GameObject upgradeRoot;
    [SerializeField] private Text tfUpgradeCost;
    [SerializeField] private Image upgradeCurrencyIcon;
    [SerializeField] private UIClubStatBar accuracyBar;
    [SerializeField] private UIClubStatBar powerBar;
    [SerializeField] private UIClubStatBar guidelineBar;

    public Action<UIClubItem> OnClick;
    public Action<UIClubItem> OnUpgradeClick;
    public int IndexInScroller;
    public Club ClubObj;

    private bool forDeal;
    private bool waitingUpgrade;
    private UICardClubItem cardClubItem;

    // setActive: draw the tile selected.
    public void Setup(Club club, bool setActive = false, bool forDeal = false)
    {
        ClubObj = club;
        this.forDeal = forDeal;
        SetSelected(setActive);
        if (club == null)
        {
            return;
        }

        UIClubRarityData rarityData = DatabaseHandler.GetDatabaseOfType<UIClubsCategoryDataBase>().Get<UIClubRarityData>(club.Config.Terrain.ToString().ToLower() + "$" + club.Config.Rarity.ToString());
        tfName.text = LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");
        tfLevel.text = club.IsOwned() ? LocalizationManager.Instance.GetLocaleString("level_short") + " " + club.Level : string.Empty;
        icon.sprite = club.GetClubIconForUi();
        lockedObj.SetActive(!club.IsOwned() && cardClubItem == null && !forDeal);
        SetExp(club.Quantity);
        if (rarityData != null)
        {
            accuracyBar.Setup(rarityData, "club_stat_accuracy", club.GetAccuracyLevel());
            powerBar.Setup(rarityData, "club_stat_power", club.GetPowerLevel());
            guidelineBar.Setup(rarityData, "club_stat_guideline", club.GetGuidelineLevel());
        }

        bool canUpgrade = club.CanLevelUp() && cardClubItem == null && !forDeal;
        upgradeRoot.SetActive(canUpgrade);
        if (canUpgrade)
        {
            tfUpgradeCost.text = club.UpgradeCost.ToString();
            upgradeCurrencyIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(club.CostType == CostData.CurrencyTypes.HardCurrency ? "sp_HardCurrency_1" : "sp_SoftCurrency_1");
        }
        UpdateEquippedStatus(true);
    }

    public void SetupForCard(UICardClubItem card)
    {
        cardClubItem = card;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public void SetupForDeal(Club club, bool setActive, bool forDeal)
    {
        Setup(club, setActive, forDeal);
    }

    // An equipped-bag slot whose terrain the player has not unlocked yet.
    public void SetupForEquippedLocked()
    {
        ClubObj = null;
        lockedObj.SetActive(true);
        upgradeRoot.SetActive(false);
        equippedObj.SetActive(false);
        tfLevel.text = LocalizationManager.Instance.GetLocaleString("menu_locked");
    }

    public void SetSelected(bool selected)
    {
        selectedObj.SetActive(selected);
    }

    public void UpdateEquippedStatus(bool show)
    {
        equippedObj.SetActive(show && ClubObj != null && Manager<ClubsManager>.Instance.IsEquipped(ClubObj.ID));
    }

    void SetExp(int cards)
    {
        int needed = ClubObj.CardsForNextLevel();
        expBar.fillAmount = needed > 0 ? Mathf.Clamp01(cards / (float)needed) : 1f;
        tfExp.text = cards + "/" + needed;
    }

    public void AnimateExpFromPrevToCurrent()
    {
        StartCoroutine(AnimateExp(ClubObj.PrevQuantity, ClubObj.Quantity));
    }

    public void AnimateExpFromCurrentToActual()
    {
        Club current = Manager<ClubsManager>.Instance.GetClub(ClubObj.ID);
        StartCoroutine(AnimateExp(ClubObj.PrevQuantity, current.Quantity));
    }

    IEnumerator AnimateExp(int from, int to)
    {
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * 2f;
            SetExp(Mathf.RoundToInt(Mathf.Lerp(from, to, t)));
            yield return null;
        }
        Setup(ClubObj, selectedObj.activeSelf, forDeal);
    }

    public void Signal_OnClick()
    {
        if (ClubObj == null || !ClubObj.IsOwned())
        {
            return;
        }
        GameAudioManager.Instance.PlaySound("click", false);
        if (OnClick != null)
        {
            OnClick(this);
        }
        if (cardClubItem != null)
        {
            Manager<ClubsManager>.Instance.EquipClub(ClubObj.ID);
            cardClubItem.OnEquipRelease();
        }
    }

    public void Signal_OnUpgradeRelease()
    {
        if (ClubObj == null || !ClubObj.CanLevelUp() || waitingUpgrade)
        {
            return;
        }
        if (!PlayerData.Instance.CurrenciesData.CanAfford(ClubObj.CostType, ClubObj.UpgradeCost))
        {
            UIManager.Instance.Get<UIHeader>().GoToShopSection(ClubObj.CostType == CostData.CurrencyTypes.HardCurrency ? "HardCurrency" : "SoftCurrency");
            return;
        }
        waitingUpgrade = true;
        Manager<ClubsManager>.Instance.OnClubDataUpdate += OnClubUpgraded;
        Manager<ClubsManager>.Instance.SendUpgradeItem(ClubObj);
    }

    void OnClubUpgraded(Club club)
    {
        if (club.ID != ClubObj.ID)
        {
            return;
        }
        Manager<ClubsManager>.Instance.OnClubDataUpdate -= OnClubUpgraded;
        waitingUpgrade = false;
        GameAudioManager.Instance.PlaySound("menu_upgrade", false);
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        Setup(club, selectedObj.activeSelf, forDeal);
        if (OnUpgradeClick != null)
        {
            OnUpgradeClick(this);
        }
    }

    // The same club was upgraded from another tile.
    public void Signal_UpgradeClubRemote()
    {
        if (ClubObj != null)
        {
            Setup(Manager<ClubsManager>.Instance.GetClub(ClubObj.ID), selectedObj.activeSelf, forDeal);
        }
    }
}
