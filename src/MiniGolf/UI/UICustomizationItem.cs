/*
 * Renders one customization item as a UI tile and routes taps on it. Setup reads the item's
 * rarity-keyed colors, name and icon, resets the lock and duplicate markers, then calls
 * SetupStatus. SetupStatus sets the new, equipped and locked badges from player data and finishes
 * by calling SetupAsLocked. When the tile sits inside a card, that card's duplicate flag
 * short-circuits the status logic, and taps are forwarded to the card.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace MiniGolf.UI
{

	public class UICustomizationItem : MonoBehaviour
	{
		public Text tfName;
		public Image IcoImage;
		[SerializeField]
		private Image LeftImage;

		[SerializeField]
		private Image TopImage;

		[SerializeField]
		private Image VipBG;

		[SerializeField]
		private Image PremiumBG;

		public bool IsInShop = false;
		public bool IsToken = false;
		public GameObject LockedObj;
		public GameObject EquippedObj;
		public GameObject DuplicateObj;
		public GameObject PremiumGO;
		public GameObject VipGo;
		public GameObject IsNewGO;
		public Text TfDuplicate;
		public Text findMoreInChestTf;

		[SerializeField]
		private Text tfNew;
		public GameObject tfNewBg;

		[SerializeField]
		private Text lockedTf;

		[SerializeField]
		private Text tfEquipped;
		public GameObject tfEquippedBg;

		[HideInInspector]
		public int IndexInScroller;

		private CharacterCustomizationModelSO CustomizationModelSO;

		public System.Action<UICustomizationItem> OnClick;
		public System.Action<UICustomizationItem> OnUpgradeClick;

		/// <summary>
		/// Set by Setup; every status method reads its ID, so Setup must run before SetupStatus or
		/// Signal_OnRelease.
		/// </summary>
		public CustomizationItemData ItemData = null;

		/// <summary>
		/// When true, the equipped badge stays hidden even for an equipped item.
		/// </summary>
		public bool IsSectionPlaceholder = false;
		UICardCustomizationItem cardCustomizationItem = null;

		/// <summary>
		/// Computed in SetupStatus and read only by SetupAsLocked; true when the player does not
		/// own the item and the tile is not inside a card.
		/// </summary>
		bool IsLocked = false;

		public void Setup(System.Object itemData,UICardCustomizationItem cardCustomizationItem = null)
		{
			// The cast throws if the object is not CustomizationItemData.
			ItemData = (CustomizationItemData)itemData;
			this.cardCustomizationItem = cardCustomizationItem;

			// The rarity's enum name is the lookup key, so each rarity needs a matching entry in
			// the UI customizations database.
			var uiData = DatabaseHandler.GetDatabaseOfType<UICustomizationsDatabase>().Get<UICustomizationData>(ItemData.Rarity.ToString());
			tfName.color = uiData.TitleTextColor;
			tfName.text = LocalizationManager.Instance.GetLocaleString(ItemData.Tag);
			Sprite icon = null;
			// Model takes precedence over OtherModel; when neither yields an icon, the image is
			// made fully transparent rather than deactivated, so it keeps its layout slot.
			if (ItemData.Model)
			{
				icon = ItemData.Model.EquipIcon;
			}
			else if (ItemData.OtherModel)
			{
				icon = ItemData.OtherModel.EquipIcon;
			}
			if (icon != null)
			{
				IcoImage.sprite = icon;
				IcoImage.color = Color.white;
			}
			else
			{
				IcoImage.color = new Color(0, 0, 0, 0);
			}
			IcoImage.preserveAspect = true;


			if (DuplicateObj != null)
			{
				DuplicateObj.SetActive(false);
			}

			if (TfDuplicate != null)
			{
				TfDuplicate.text = LocalizationManager.Instance.GetLocaleString("duplicate");
			}


			// Clears any lock left from a previous setup; SetupStatus turns it back on through
			// SetupAsLocked when the item is still locked.
			if (LockedObj != null && LockedObj.activeSelf)
			{
				LockedObj.SetActive(false);
			}

			LeftImage.color = uiData.LeftCornerColor;
			TopImage.color = uiData.TopCornerColor;

			// Premium and vip each show their own badge, tinted with the left corner color; any
			// other rarity hides both badges.
			if (ItemData.Rarity == CustomizationItemRarity.premium)
			{
				if (VipGo.activeSelf)
					VipGo.SetActive(false);

				if (!PremiumGO.activeSelf)
					PremiumGO.SetActive(true);

				PremiumBG.color = uiData.LeftCornerColor;

			}
			else if (ItemData.Rarity == CustomizationItemRarity.vip)
			{
				if (!VipGo.activeSelf)
					VipGo.SetActive(true);

				if (PremiumGO.activeSelf)
					PremiumGO.SetActive(false);

				VipBG.color = uiData.LeftCornerColor;
			}
			else
			{
				if (VipGo.activeSelf)
					VipGo.SetActive(false);

				if (PremiumGO.activeSelf)
					PremiumGO.SetActive(false);
			}

			SetupStatus();
		}

		public void SetupForCard(UICardCustomizationItem cardCustomizationItem)
		{
			// Centers the tile in its card parent at 0.8 scale on x and y.
			transform.localPosition = Vector3.zero;
			transform.localScale = new Vector3(0.8f, 0.8f, 1.2f);
			transform.localRotation = Quaternion.identity;
			var rectCTransform = GetComponent<RectTransform>();
			rectCTransform.pivot = Vector2.one* 0.5f;
			rectCTransform.anchoredPosition = new Vector2(0,0);
		}

		public void SetupAsLocked()
		{
			// Only turns the lock on; hiding it is left to Setup.
			if (IsLocked)
			{
            if (LockedObj != null && !LockedObj.activeSelf)
                LockedObj.SetActive(true);

				if (lockedTf != null)
				{
					lockedTf.text = LocalizationManager.Instance.GetLocaleString("menu_locked");
				}

				if (findMoreInChestTf != null)
				{
					findMoreInChestTf.text = LocalizationManager.Instance.GetLocaleString("equipment_locked");
				}
			}
		}

		public void SetupStatus()
		{
			bool isDuplicate = cardCustomizationItem != null && cardCustomizationItem.BoxItemRef.IsDuplicate;

			// A duplicate inside a card returns early, so IsLocked keeps its previous value and
			// the lock overlay is not refreshed.
			if (isDuplicate)
			{
				if (EquippedObj != null)
				{
					EquippedObj.SetActive(false);
				}

				if (IsNewGO != null)
				{
					IsNewGO.SetActive(false);
				}

				return;
			}

			bool IsEquipped = Manager<PlayerCustomizationDataManager>.Get().IsEquipped(1, ItemData.ID);

			if (IsNewGO != null)
			{
				// The new badge is suppressed while the item is equipped.
				IsNewGO.SetActive(PlayerData.Instance.UserProducts.IsNewItem(ItemData.ID) && !IsEquipped);
			}

			if (EquippedObj != null)
			{
				EquippedObj.SetActive(IsEquipped && !IsSectionPlaceholder);
			}

			if (tfEquipped != null)
			{
				tfEquipped.text = LocalizationManager.Instance.GetLocaleString("item_equipped").ToUpper();
				// The background is sized to the localized text plus 25 units of padding; for
				// example, a label 60 wide gets an 85-wide background.
				tfEquippedBg.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tfEquipped.preferredWidth + 25);
			}

			if (tfNew != null)
			{
				tfNew.text = LocalizationManager.Instance.GetLocaleString("label_new").ToUpper();
				tfNewBg.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tfNew.preferredWidth + 25);
			}

			// An unowned item shown inside a card is never marked locked.
			IsLocked = !PlayerData.Instance.UserProducts.IsProductOwned(ItemData.ID) && cardCustomizationItem == null;

			SetupAsLocked();
		}

		public void ShowDuplicate()
		{
			DuplicateObj.SetActive(true);
		}

		public void Signal_OnRelease()
		{
			// The new-item update and the OnClick handler run before SetupStatus, so the refreshed
			// badges reflect any change either one makes; the card is notified last.
			PlayerData.Instance.UserProducts.UpdateNewItems(ItemData.ID);

			GameAudioManager.Instance.PlaySound("click", false);

			if (OnClick != null)
			{
				OnClick(this);
			}
			SetupStatus();

			if (cardCustomizationItem != null)
			{
				cardCustomizationItem.OnRelease();
			}
		}
	}
}
