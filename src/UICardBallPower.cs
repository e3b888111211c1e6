/*
 * Card content that shows a ball power reward. The first Setup looks up the power's data by the
 * box item id and spawns one item view, centred under this card. Later Setup or Refresh calls
 * reuse that view. When the lookup yields no data, the card plays no sound, reports no rarity
 * difference and requests no reveal effect.
 */
using UnityEngine;

public class UICardBallPower : UICardContent
{
	[SerializeField]
	private UIBallPowerItem ballPowerItemPrefab;

	private UIBallPowerItem ballPowerItem;

	private BallPowerData ballPowerData;

	public override void Setup(BoxItem boxItem, UICard uiCard)
	{
		useUiBtns = true;
		base.Setup(boxItem, uiCard);
		// The data lookup and view creation happen only on the first Setup, so later calls keep
		// the first id's data and only re-run the view's Setup.
		if (ballPowerItem == null)
		{
			ballPowerData = Manager<BallPowerManager>.Get().GetBallPower(boxItem.id);
			ballPowerItem = UnityEngine.Object.Instantiate(ballPowerItemPrefab, base.transform);
			ballPowerItem.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
			ballPowerItem.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 246f);
			ballPowerItem.transform.localPosition = Vector3.zero;
			ballPowerItem.transform.localScale = Vector3.one;
			ballPowerItem.transform.localRotation = Quaternion.identity;
		}
		ballPowerItem.Setup(boxItem.id, this);
		if (boxItem.IsDuplicate)
		{
			ballPowerItem.ShowDuplicate();
		}
	}

	public override void Refresh()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		base.Refresh();
		// Re-running Setup with the stored references also resets this transform through the base
		// Setup.
		Setup(BoxItemRef, UICardRef);
	}

	public override void OnStartRotation()
	{
		base.OnStartRotation();
		if (ballPowerData == null)
		{
			return;
		}
		GameAudioManager.Instance.PlaySound("menu_card_premium");
		Manager<UICamera3DManager>.Instance.StartCamShake(UICamera3DManager.CamShakeType.soft);
	}

	public override bool IsDifferentRarityLevel(CustomizationItemRarity rarityDefault)
	{
		if (ballPowerData == null)
		{
			return false;
		}
		// Any default rarity other than vip counts as different.
		return rarityDefault != CustomizationItemRarity.vip;
	}

	public override bool CheckRevealEffectBefore(bool shake, bool noExplosion, bool noBack)
	{
		if (ballPowerData == null)
		{
			return false;
		}
		RevealEffectsTypes effectType = RevealEffectsTypes.Premium;
		if (base.UICardRef.IsRandomCard)
		{
			effectType = RevealEffectsTypes.Random;
		}
		base.UICardRef.SetRevealEffectsBefore(effectType, shake, noExplosion, noBack);
		return true;
	}

	public override Vector2 GetSize()
	{
		if (ballPowerItem != null)
		{
			// With the 200x246 size set in Setup and the 0.01 scale from the base Setup, this
			// gives 2x2.46.
			return ballPowerItem.GetComponent<RectTransform>().sizeDelta * base.transform.localScale.x;
		}
		return base.GetSize();
	}

	public void OnItemRelease()
	{
		UICardRef.RefreshPage();
	}
}
