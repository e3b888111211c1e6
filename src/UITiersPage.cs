/*
 * Shows the tier selection screen for the mode stored in GameManager.SelectedGameplayType. On show
 * it sets the header text, mode icon and description for rush or standard, then fills the tiers
 * scroller with that mode's tiers. Picking a tier either queues the player, when they can afford
 * its soft currency fee, or opens the shop. Hiding resets the scroller and then hides the shared
 * background.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroLor.MUGOlf;

public class UITiersPage : UIPage
{
	//================================================================================================================
	// CLASS CONTENTS
	//================================================================================================================

	// -- EXTERNAL REFERENCES
	public Sprite RushSprite;
	public Sprite ClassicSprite;
	public UITiersScroller TiersScroller;

	[SerializeField]
	private Text tfModeDescription;
	[SerializeField]
	private Image modeIcon;


	//================================================================================================================
	// UNITY CALLBACKS
	//================================================================================================================

	private UIManager uiManager;
	private GameManager gameManager;
	private UIHeader uiHeader;

	private UISharedBackground backGround;

	private void Reset()
	{
		// Unity calls Reset in the editor, which wires the scroller by its child path under
		// content.
		TiersScroller = this.transform.Find("content/UITiersScroller").GetComponent<UITiersScroller>();
	}

	public override void OnBackButton()
	{
		OnBtMainRelease();
	}

	public override void PlayShowSound()
	{
		if (GameAudioManager.Instance != null)
		{
			GameAudioManager.Instance.PlaySound("window_in", 0.5f);
		}
	}

	protected override void InvokeShowStart()
	{
		base.InvokeShowStart();

		this.uiManager = UIManager.Instance;
		this.gameManager = GameManager.Instance;

		this.uiManager.Hide<UIFooter>();

		if (backGround == null)
		{
			backGround = UIManager.Instance.Get<UISharedBackground>();
		}

		backGround.SkipAnimation = true;
		UIManager.Instance.Show<UISharedBackground>();

		if (this.uiHeader == null)
		{
			this.uiHeader = UIManager.Instance.Get<UIHeader>();
		}

		// The header shows the page name, with the mode title set below as the description.
		this.uiHeader.SetupLayout(UIHeader.Layout.ShowPageName);		

		GameManager.GameplayTypes gameplayType = this.gameManager.SelectedGameplayType;

		if (gameplayType == GameManager.GameplayTypes.rush)
		{
            this.uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_rush"));
			this.modeIcon.sprite = this.RushSprite;
			this.tfModeDescription.text = LocalizationManager.Instance.GetLocaleString("tier_info_rush_description");
        }
		else if (gameplayType == GameManager.GameplayTypes.standard)
		{
            this.uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_standard"));
			this.modeIcon.sprite = this.ClassicSprite;
			this.tfModeDescription.text = LocalizationManager.Instance.GetLocaleString("tier_info_standard_description");
		}

		// Passes -1 so no tier index is forced, unlike the room page, which passes the room's
		// current index.
		this.TiersScroller.InitScroller(ConfigurationManager.Instance.TiersConfigs.TiersConfigByID, (int)gameplayType, -1, false);


	}

	protected override void InvokeShowEnd()
	{
		base.InvokeShowEnd();
	}

	protected override void InvokeHideStart()
	{
		TiersScroller.Reset();
	}

	protected override void InvokeHideEnd()
	{
		// The shared background shown at show time is hidden again here.
		this.uiManager.Hide<UISharedBackground>();
		base.InvokeHideEnd();
	}

	//================================================================================================================
	// OTHER SIGNALS	
	//================================================================================================================
	public void OnBtMainRelease()
	{
		this.uiManager.Show<UIMain>();
	}

	public void OnBtPlayRelease(int tierId)
	{
		TierConfig tierInfo = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[tierId];

		int fee = tierInfo.GetFee();
		// If the player can afford the fee, the tier is stored before the queue event is sent and
		// matchmaking opens. Otherwise the shop opens at its soft currency section.
		if (PlayerData.Instance.CurrenciesData.CanAfford(CostData.CurrencyTypes.SoftCurrency, fee))
		{
			this.gameManager.CurrentSelectedTierId = tierId;
			OnEnterGameQueue.Send(tierId);

			this.uiManager.Show<UIMatchmaking>();
		}
		else
		{
			GameAudioManager.Instance.PlaySound("popup_in", false);
			this.uiHeader.GoToShopSection("SoftCurrency");
		}
	}

	// -- OTHERS ATTRIBUTES
	public static int ForceToTierId = -1;
	public static int RoomId = 1;
}
