using MiniGolf.UI;
using UnityEngine;

/// <summary>
/// Card face for a customization item (skin, trail, hole effect) won in a chest; tapping it equips the item.
/// </summary>
public class UICardCustomizationItem : UICardContent
{
    [SerializeField]
    private UICustomizationItem customizationItemPrefab;

    private UICustomizationItem customizationItem;
    private CustomizationItemData itemData;

    public override void Setup(BoxItem boxItem, UICard uiCard)
    {
        useUiBtns = true;
        base.Setup(boxItem, uiCard);
        itemData = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(boxItem.id);
        if (itemData == null)
        {
            return;
        }
        if (customizationItem == null)
        {
            customizationItem = Object.Instantiate(customizationItemPrefab, transform);
            customizationItem.gameObject.SetActive(true);
            customizationItem.SetupForCard(this);
        }
        customizationItem.Setup(itemData, this);
        if (boxItem.IsDuplicate)
        {
            customizationItem.ShowDuplicate();
        }
    }

    public override void Refresh()
    {
        if (customizationItem != null && gameObject.activeInHierarchy)
        {
            customizationItem.SetupStatus();
        }
    }

    public override void OnStartRotation()
    {
        base.OnStartRotation();
        if (itemData == null)
        {
            return;
        }
        GameAudioManager.Instance.PlaySound("menu_card_" + itemData.Rarity.ToString());
    }

    public override bool IsDifferentRarityLevel(CustomizationItemRarity rarityDefault)
    {
        return itemData != null && itemData.Rarity > rarityDefault;
    }

    public override bool CheckRevealEffectBefore(bool shake, bool noExplosion, bool noBack)
    {
        if (itemData == null || itemData.Rarity == CustomizationItemRarity.common)
        {
            return false;
        }
        RevealEffectsTypes effectType = itemData.Rarity == CustomizationItemRarity.vip ? RevealEffectsTypes.Vip : RevealEffectsTypes.Premium;
        if (UICardRef.IsRandomCard)
        {
            effectType = RevealEffectsTypes.Random;
        }
        UICardRef.SetRevealEffectsBefore(effectType, shake, noExplosion, noBack);
        return true;
    }

    // Tapping the revealed item equips it on the player's ball.
    public void OnRelease()
    {
        if (!inputsEnabled || itemData == null || BoxItemRef.IsDuplicate)
        {
            return;
        }
        Manager<PlayerCustomizationDataManager>.Get().Equip(1, itemData.ID);
        UICardRef.RefreshPage();
    }
}
