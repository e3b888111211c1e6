/*
 * Card content that shows a club reward. Setup finds the club by the box item's quantity id, then
 * finds its category data under a key built from the club's terrain and rarity. On first use it
 * creates one club view parented to this card. The category rarity drives the rotation sound and
 * camera shake, the early reveal effect and the rarity comparison, and the club's experience
 * animates half a second after rotation ends.
 */
using System.Collections;
using UnityEngine;

public class UICardClubItem : UICardContent
{
	[SerializeField]
	private UIClubItem clubItemPrefab;

	private UIClubRarityData clubCategoryData;

	private Club ClubObj;

	private UIClubItem clubItem;

	public override void Setup(BoxItem boxItem, UICard uiCard)
	{
		useUiBtns = true;
		base.Setup(boxItem, uiCard);
		ClubObj = Manager<ClubsManager>.Instance.GetClubByQuantityId(boxItem.id);
		// If the club is missing, Setup stops before touching the category data or view. If the
		// category data is missing, it stops before creating or updating the view.
		if (ClubObj == null)
		{
			return;
		}
		// The key is the terrain name in lower case, a dollar sign, then the rarity name as
		// written.
		string id = ClubObj.Config.Terrain.ToString().ToLower() + "$" + ClubObj.Config.Rarity.ToString();
		clubCategoryData = DatabaseHandler.GetDatabaseOfType<UIClubsCategoryDataBase>().Get<UIClubRarityData>(id);
		if (clubCategoryData == null)
		{
			return;
		}
		if (clubItem == null)
		{
			clubItem = Object.Instantiate(clubItemPrefab);
			clubItem.gameObject.SetActive(value: true);
			clubItem.transform.SetParent(base.transform);
			clubItem.SetupForCard(this);
		}
		clubItem.Setup(ClubObj);
	}

	public override void Refresh()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		base.Refresh();
		clubItem.UpdateEquippedStatus(true);
	}

	/// <summary>
	/// Overridden empty so that a tap on this card content triggers nothing.
	/// </summary>
	public override void OnClick()
	{
	}

	public override void OnStartRotation()
	{
		base.OnStartRotation();
		if (!(clubCategoryData == null))
		{
			if (clubCategoryData.Rarity == CustomizationItemRarity.common)
			{
				GameAudioManager.Instance.PlaySound("menu_card_common");
			}
			else if (clubCategoryData.Rarity == CustomizationItemRarity.premium)
			{
				GameAudioManager.Instance.PlaySound("menu_card_premium");
				Manager<UICamera3DManager>.Instance.StartCamShake(UICamera3DManager.CamShakeType.soft);
			}
			else if (clubCategoryData.Rarity == CustomizationItemRarity.vip)
			{
				GameAudioManager.Instance.PlaySound("menu_card_vip");
				Manager<UICamera3DManager>.Instance.StartCamShake(UICamera3DManager.CamShakeType.hard);
			}
		}
	}

	public override void OnShown()
	{
		base.OnShown();
	}

	public override void OnEndRotation()
	{
		base.OnEndRotation();
		// The coroutine runs on this component, so it stops if its GameObject is deactivated or
		// destroyed during the wait.
		StartCoroutine(ShowExpDelayed());
	}

	private IEnumerator ShowExpDelayed()
	{
		yield return new WaitForSeconds(0.5f);
		clubItem.AnimateExpFromPrevToCurrent();
	}

	public override bool IsDifferentRarityLevel(CustomizationItemRarity rarityDefault)
	{
		if (clubCategoryData == null)
		{
			return false;
		}
		// A common default differs from premium and vip, a premium default differs only from vip,
		// and any other default never differs.
		if (rarityDefault == CustomizationItemRarity.common)
		{
			return clubCategoryData.Rarity != CustomizationItemRarity.common;
		}
		if (rarityDefault == CustomizationItemRarity.premium)
		{
			return clubCategoryData.Rarity == CustomizationItemRarity.vip;
		}
		return false;
	}

	public override bool CheckRevealEffectBefore(bool shake, bool noExplosion, bool noBack)
	{
		if (clubCategoryData == null)
		{
			return false;
		}
		if (clubCategoryData.Rarity == CustomizationItemRarity.premium || clubCategoryData.Rarity == CustomizationItemRarity.vip)
		{
			// Vip maps to the Vip effect and premium to Premium, but a random card uses Random
			// instead; common clubs return false with no effect.
			RevealEffectsTypes effectType = ((clubCategoryData.Rarity != CustomizationItemRarity.vip) ? RevealEffectsTypes.Premium : RevealEffectsTypes.Vip);
			if (base.UICardRef.IsRandomCard)
			{
				effectType = RevealEffectsTypes.Random;
			}
			base.UICardRef.SetRevealEffectsBefore(effectType, shake, noExplosion, noBack);
			return true;
		}
		return false;
	}

	public override Vector2 GetSize()
	{
		if (clubItem != null)
		{
			// SetParent in Setup keeps the world transform, so the view's local scale need not be
			// one and is factored in too.
			return clubItem.GetComponent<RectTransform>().sizeDelta * base.transform.localScale.x * clubItem.transform.localScale.x;
		}
		return base.GetSize();
	}

	public override Vector3 GetPos()
	{
		if (clubItem != null)
		{
			return clubItem.GetComponent<RectTransform>().localPosition;
		}
		return base.GetPos();
	}

	public void OnEquipRelease()
	{
		UICardRef.RefreshPage();
	}
}
