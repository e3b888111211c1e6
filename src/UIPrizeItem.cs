/*
 * Fills one reward row from a user_info_update. Setup hides every card, then picks a single
 * presentation by type or product id (currency, box, club, customization item or lucky shot). It
 * sets the icon and description and sizes the row through its LayoutElement. Collect and
 * IsCurrency read the update stored by Setup, so they must be called after it. Collect plays
 * currency feedback and returns a wait time.
 */
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;

public class UIPrizeItem : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    
    [SerializeField]
    private Text tfDescr;
    [SerializeField]
    private GameObject clubCardIce;
    [SerializeField]
    private Image iconClubCardIce;
    [SerializeField]
    private Text tfCardIceName;
    [SerializeField]
    private GameObject clubCardGrass;
    [SerializeField]
    private Image iconClubCardGrass;
    [SerializeField]
    private Text tfCardGrassName;
    [SerializeField]
    private GameObject clubCardSand;
    [SerializeField]
    private Image iconClubCardSand;
    [SerializeField]
    private Text tfCardSandName;
    [SerializeField]
    private GameObject clubCardJungle;
    [SerializeField]
    private Image iconClubCardJungle;
    [SerializeField]
    private Text tfCardJungleName;
    [SerializeField]
    private GameObject cardBall;
    [SerializeField]
    private Image ballIcon;

    /// <summary>
    /// Update shown by this row, kept for Collect and IsCurrency.
    /// </summary>
    private golf.user_info_update userInfoUpdate;

    public void Setup(golf.user_info_update userInfoUpdate)
    {
        this.userInfoUpdate = userInfoUpdate;

        var db = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>();

        string text = string.Empty;
        
        // Everything starts hidden, so a reused row shows only the branch chosen below.
        clubCardIce.SetActive(false);
        clubCardGrass.SetActive(false);
        clubCardSand.SetActive(false);
        clubCardJungle.SetActive(false);
        cardBall.SetActive(false);
        icon.gameObject.SetActive(false);

        // initial height for tfDescr
        float minHeight = 150;
        
        // The checks run in order and only the first match applies. Each branch sets minHeight; a
        // product matching none keeps 150 and an empty description.
        if (userInfoUpdate.type == golf.user_info_update.type_enum.HARD_CURRENCY)
        {
            icon.gameObject.SetActive(true);
            icon.sprite = db.Get<Sprite>("sp_HardCurrency_3");
            text = StringUtils.FormatGroupSeparator(userInfoUpdate.delta_amount) + " " + LocalizationManager.Instance.GetLocaleString("shop_hardcurrency");

            minHeight = 115;
        }
        else if (userInfoUpdate.type == golf.user_info_update.type_enum.SOFT_CURRENCY)
        {
            icon.gameObject.SetActive(true);
            icon.sprite = db.Get<Sprite>("sp_SoftCurrency_3");
            text = StringUtils.FormatGroupSeparator(userInfoUpdate.delta_amount) + " " + LocalizationManager.Instance.GetLocaleString("shop_softcurrency");

            minHeight = 115;
        }
        else if(ProductIdsMapper.ProductIsBag(userInfoUpdate.product_id))
        {
            // Box: the icon sprite comes from the box category. Without a config the icon stays
            // visible with its previous sprite and the text stays empty.
            icon.gameObject.SetActive(true);

            BoxConfig boxConfig = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig(userInfoUpdate.product_id);
            
            if(boxConfig != null)
            {
                switch (boxConfig.Category)
                {
                    case BoxCategory.common: icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxCommon"); break;
                    case BoxCategory.premium: icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxPremium"); break;
                    case BoxCategory.vip: icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxVip"); break;
                }
                
                text = "x" + userInfoUpdate.delta_amount;
            }

            minHeight = 150;
        }
        else if (ProductIdsMapper.ProductIsClubQuantity(userInfoUpdate.product_id) ||
                 ProductIdsMapper.ProductIsClub(userInfoUpdate.product_id))
        {
            // The club is first looked up as a quantity product, then replaced by the direct
            // lookup when the id is a club itself. A terrain outside the four handled here shows
            // no card but still gets the description text.
            Club club = Manager<ClubsManager>.Instance.GetClubByQuantityId(userInfoUpdate.product_id);

            if (ProductIdsMapper.ProductIsClub(userInfoUpdate.product_id))
            {
                club = Manager<ClubsManager>.Instance.GetClub(userInfoUpdate.product_id);
            }

            if (club.Terrain == TerrainType.Grass)
            {
                clubCardGrass.gameObject.SetActive(true);
                iconClubCardGrass.sprite = club.GetClubIconForUi();
                tfCardGrassName.text = LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");
            }
            else if (club.Terrain == TerrainType.Sand)
            {
                clubCardSand.gameObject.SetActive(true);
                iconClubCardSand.sprite = club.GetClubIconForUi();
                tfCardSandName.text = LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");
            }
            else if (club.Terrain == TerrainType.Ice)
            {
                clubCardIce.gameObject.SetActive(true);
                iconClubCardIce.sprite = club.GetClubIconForUi();
                tfCardIceName.text = LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");
            }
            else if (club.Terrain == TerrainType.Jungle)
            {
                clubCardJungle.gameObject.SetActive(true);
                iconClubCardJungle.sprite = club.GetClubIconForUi();
                tfCardJungleName.text = LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");
            }

            text = "x" + userInfoUpdate.delta_amount + " " + LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");

            minHeight = 160;
        }
        else if (ProductIdsMapper.ProductIsCustomizationItem(userInfoUpdate.product_id))
        {
            cardBall.SetActive(true);
            CustomizationItemData charCustomizationItem = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(userInfoUpdate.product_id);
            
            // The icon comes from Model, else from OtherModel, else it is null.
            ballIcon.sprite = charCustomizationItem.Model ? charCustomizationItem.Model.EquipIcon : ( charCustomizationItem.OtherModel ? charCustomizationItem.OtherModel.EquipIcon : null );
            
            text = LocalizationManager.Instance.GetLocaleString(charCustomizationItem.Tag);

            minHeight = 190;
        }
        else if (ProductIdsMapper.ProductIsLuckyShot(userInfoUpdate.product_id))
        {
            icon.gameObject.SetActive(true);
            icon.sprite = db.Get<Sprite>("sp_ModeExtra");
            text = "x" + userInfoUpdate.delta_amount;
            minHeight = 150;
        }

        tfDescr.text = text;
        // Needs a LayoutElement on this object; preferredHeight takes the branch's value, for
        // example 115 for currency.
        GetComponent<LayoutElement>().preferredHeight = minHeight;
    }

    /// <summary>
    /// Only currency plays feedback. The counter animates from the previous stored amount by
    /// delta_amount, starting at the icon's position, a sound plays, and 0.4 is returned; any other
    /// reward returns 0.
    /// </summary>
    public float Collect()
    {
        float waitTime = 0;
        if (userInfoUpdate.type == golf.user_info_update.type_enum.HARD_CURRENCY)
        {
            var prev = (int)PlayerData.Instance.CurrenciesData.PrevHardCurrency;
            UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(prev, userInfoUpdate.delta_amount, UICurrency.CurrencyTypes.Hard, icon.transform.position);
            GameAudioManager.Instance.PlaySound("collect_gems");
            waitTime = 0.4f;
        }
        else if (userInfoUpdate.type == golf.user_info_update.type_enum.SOFT_CURRENCY)
        {
            var prev = (int)PlayerData.Instance.CurrenciesData.PrevSoftCurrency;
            UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(prev, userInfoUpdate.delta_amount, UICurrency.CurrencyTypes.Soft, icon.transform.position);
            GameAudioManager.Instance.PlaySound("collect_coins");
            waitTime = 0.4f;
        }

        return waitTime;
    }
    
    /// <summary>
    /// True only for hard or soft currency updates.
    /// </summary>
    public bool IsCurrency()
    {
        if (userInfoUpdate.type == golf.user_info_update.type_enum.HARD_CURRENCY)
        {
            return true;
        }
        
        if (userInfoUpdate.type == golf.user_info_update.type_enum.SOFT_CURRENCY)
        {
            return true;
        }

        return false;
    }
}
