/*
 * Runs the bottom navigation bar of five buttons and its badges for upgrades, boxes, new deals and
 * free rewards. Awake binds each button's click handler by array position and registers the footer
 * with the promo badge manager and the friends badge. InvokeShowStart initializes the buttons,
 * refreshes the counts and subscribes to club updates, and InvokeHideEnd unsubscribes. Each click
 * handler returns early if its button is already selected or the player is hosting a challenge
 * that waits for a match; otherwise it raises ButtonClicked and swaps pages. OnRefreshBadgeState
 * turns the promo badge manager's state into badge visibility, using the box total cached by
 * SetBoxCount.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TorroLor.MUGOlf;

/// <summary>
/// UI页脚
/// </summary>
public class UIFooter : UISharedObject, IPromoBadgeListener {
	#region Variable 

	/// <summary>
	/// 商店、工作台、主界、好友、排行榜
	/// </summary>
	[SerializeField] private UIFooterButton[]   footerButtons;
	/// <summary>
	/// 升级数量界面
	/// </summary>
	[SerializeField] private GameObject     	upgradeCountGO;
	/// <summary>
	/// 升级数量
	/// </summary>
	[SerializeField] private Text           	tfUpgradeCount;

	/// <summary>
	/// 新的优惠提示
	/// </summary>
	[SerializeField] private GameObject 				badgeNewDealGO;
	/// <summary>
	/// FB徽章奖励
	/// </summary>
	[SerializeField] private UIFacebookBadgeIncentivizer	badgeFacebookIncentivizer;
	/// <summary>
	/// 新的优惠文本
	/// </summary>
	[SerializeField] private Text       				tfNewDeal;

	/// <summary>
	/// 迷你徽章
	/// </summary>
	[SerializeField] private GameObject 				miniBadgeGO;
	/// <summary>
	/// 迷你徽章文本
	/// </summary>
	[SerializeField] private Text       				tfMiniBadge;
	/// <summary>
	/// 标识朋友
	/// </summary>
	[SerializeField] private UIFriendsBadge     		friendsBadge;
	
	/// <summary>
	/// 免费奖励
	/// </summary>
	[SerializeField] private GameObject					freeRewardBaloonGo;
	/// <summary>
	/// 免费奖励文本
	/// </summary>
	[SerializeField] private Text						tfFreeRewardBaloon;

    /// <summary>
    /// 隐藏红色徽章
    /// </summary>
    private bool                    hideRedBadge;
	/// <summary>
	/// 显示气球
	/// </summary>
	private bool                    showBalloon = true;

	#endregion

	#region Field 

	public Color TextUnselectedColor = Color.white;
	public Color TextSelectedColor = Color.white;
	/// <summary>
	/// Box total cached by SetBoxCount. ShowNewDeal, ShowMiniBadge and
	/// CheckShowFacebookbadgeIncentivizer add the active promotion count to it, so SetBoxCount must
	/// run first to keep the mini badge number current.
	/// </summary>
	private int currentBoxCount = 0;
	
	#region ButtonClicked

	/// <summary>
	/// The index passed is the FooterButtonIds value cast to int, which is the same as the button's
	/// position in footerButtons.
	/// </summary>
	public delegate void ButtonClickedDelegate(int buttonIndex);

	public event ButtonClickedDelegate ButtonClicked;

	#endregion

	#endregion

	#region Unity event 

	private void Reset ()
	{
		// Collects child buttons in hierarchy order, and that order decides which click handler
		// Awake gives each index.
		footerButtons = GetComponentsInChildren<UIFooterButton>();
	}

	protected override void Awake ()
	{
		base.Awake();

		// Adds an EventTrigger with pointer-down and pointer-up entries to each button; both
		// handlers have empty bodies.
		foreach (var item in footerButtons)
		{
			var trigger = item.bt.gameObject.AddComponent<EventTrigger>();
			var downEntry = new EventTrigger.Entry() { eventID = EventTriggerType.PointerDown };
			downEntry.callback.AddListener((data) => OnPointerDownDelegate((PointerEventData)data));

			var upEntry = new EventTrigger.Entry() { eventID = EventTriggerType.PointerUp };
			upEntry.callback.AddListener((data) => OnPointerUpDelegate((PointerEventData)data));

			trigger.triggers.Add(downEntry);
			trigger.triggers.Add(upEntry);
		}

		// Fixed mapping: 0 store, 1 customization, 2 home, 3 friends, 4 leaderboards.
		// footerButtons needs at least five entries, and the FooterButtonIds values must match
		// these positions because the handlers and SelectButton index by them.
		footerButtons[0].bt.onClick.AddListener(OnShopButtonClicked);
		footerButtons[1].bt.onClick.AddListener(OnCustomizeButtonClicked);
		footerButtons[2].bt.onClick.AddListener(OnHomeButtonClicked);
		footerButtons[3].bt.onClick.AddListener(OnFriendsButtonClicked);
		footerButtons[4].bt.onClick.AddListener(OnLeaderboardButtonClicked);

		// Registers this footer as an IPromoBadgeListener with the promo badge manager.
		GolfPromoBadgeManager.Instance.RegisterBadge(this);
		friendsBadge.Subscribe(this);
	}

	void OnDestroy ()
	{
		footerButtons[0].bt.onClick.RemoveAllListeners();
		footerButtons[1].bt.onClick.RemoveAllListeners();
		footerButtons[2].bt.onClick.RemoveAllListeners();
		footerButtons[3].bt.onClick.RemoveAllListeners();

		StopAllCoroutines();
	}

	#endregion

	#region Public 

	protected override void InvokeShowStart ()
	{
		// Runs each time the footer starts showing. It refreshes buttons, upgrade count, box count
		// and badges before it subscribes to club data changes, so the first values do not wait
		// for an update event.
		base.InvokeShowStart();

		//初始化底部按钮
		foreach (var item in footerButtons)
		{
			item.Initialize(this);
		}

		//更新升级数量
		UpdateUpgradeCount(null);

		SetBoxCount();
		OnRefreshBadgeState();

		// subscribe to club updates
		Manager<ClubsManager>.Instance.OnClubDataUpdate += UpdateUpgradeCount;
	}

	protected override void InvokeHideEnd ()
	{
		base.InvokeHideEnd();

		// unsubscribe from club updates
		Manager<ClubsManager>.Instance.OnClubDataUpdate -= UpdateUpgradeCount;
	}

	/// <summary>
	/// Selects the button whose index equals id and deselects all the others. An id outside the
	/// array range deselects every button.
	/// </summary>
	public void SelectButton (FooterButtonIds id)
	{
		for (var i = 0; i < footerButtons.Length; i++)
		{
			if ((int)id == i)
			{
				footerButtons[i].Select();
			}
			else
			{
				footerButtons[i].DeSelect();
			}
		}
	}

	/// <summary>
	/// Resets only the matching button to Normal and leaves the other buttons as they are.
	/// </summary>
	public void ForceDeselectButton (FooterButtonIds id)
	{
		for (var i = 0; i < footerButtons.Length; i++)
		{
			if ((int)id == i)
			{
				footerButtons[i].SetState(UIFooterButton.States.Normal);
			}
		}
	}

	public void SetupTexts ()
	{
		for (var i = 0; i < footerButtons.Length; i++)
		{
			footerButtons[i].SetupText();
		}
	}

	public void UpdateUpgradeCount (Club club)
	{
		// The club argument is ignored; the count is recomputed from scratch. Example: 2 possible
		// club upgrades plus 1 new item shows "3". A total of zero hides the badge, and the
		// activeSelf checks skip calls to SetActive that would change nothing.
		var upgradeBadgeCount = Manager<ClubsManager>.Instance.GetPossibleClubsUpgradeCount() + PlayerData.Instance.UserProducts.NewItemsCount();
		if (upgradeBadgeCount > 0)
		{
			if (!upgradeCountGO.activeSelf)
			{
				upgradeCountGO.SetActive(true);
			}

			tfUpgradeCount.text = upgradeBadgeCount.ToString();
		}
		else if (upgradeCountGO.activeSelf)
		{
			upgradeCountGO.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the box count.
	/// </summary>
	public void SetBoxCount()
	{
		// Adds the three box categories. Example: 1 common + 2 premium + 0 vip gives 3, which
		// shows the mini badge with "3"; a total of 0 hides it.
		int boxCount = Manager<BoxesManager>.Instance.GetBoxAmount(BoxCategory.common);
		boxCount += Manager<BoxesManager>.Instance.GetBoxAmount(BoxCategory.premium);
		boxCount += Manager<BoxesManager>.Instance.GetBoxAmount(BoxCategory.vip);

		currentBoxCount = boxCount;

		if (currentBoxCount > 0)
		{
			miniBadgeGO.SetActive(true);
			tfMiniBadge.text = currentBoxCount.ToString();
		} else {
			miniBadgeGO.SetActive(false);
		}
	}

	#endregion

	#region Helpers 
	/// <summary>
	/// 切换按钮是否可交互
	/// </summary>
	public void ToggleInputEnabled (bool enabled)
	{
		foreach (UIFooterButton button in footerButtons)
		{
			button.bt.interactable = enabled;
		}
	}

	private void OnPointerDownDelegate (PointerEventData data)
	{
	}

	private void OnPointerUpDelegate (PointerEventData data)
	{
	}
	/// <summary>
	/// 额外：可能 事件监听
	/// </summary>
	private void OnHomeButtonClicked ()
	{
		// Clicking the current page does nothing, and navigation is blocked while the player is
		// hosting a challenge that waits for a match.
		if (footerButtons[(int)FooterButtonIds.HOME].IsSelected())
		{
			return;
		}
		
		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
		{
			return;
		}
		
		if (ButtonClicked != null)
		{
			ButtonClicked((int)FooterButtonIds.HOME);
		}

		UIManager.Instance.HideAll<UIPage>();
		UIManager.Instance.Hide<UIBalloon>();
		UIManager.Instance.Show<UIMain>();
	}
	/// <summary>
	/// 额外：可能 事件监听
	/// </summary>
	private void OnFriendsButtonClicked ()
	{
		if (footerButtons[(int)FooterButtonIds.FRIENDS].IsSelected())
		{
			return;
		}
		
		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
		{
			return;
		}

		// Friends needs a Facebook session. A non-Facebook login opens the invite-login popup. A
		// missing user_friends permission triggers a request with an empty callback, so the user
		// must tap again after granting it. Only when both checks pass is ButtonClicked raised.
		var isUserLogged = LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.Facebook;

		if (!isUserLogged)
		{
			UIManager.Instance.Show<UIFacebookInviteLoginPopup>();
			badgeFacebookIncentivizer.HideBadge();
		}
		else if (!GolfFacebook.Instance.CheckPermission("user_friends"))
		{
			GolfFacebook.Instance.RequestPermission(() => { }, "user_friends");
		}
		else {
		if (ButtonClicked != null)
		{
			ButtonClicked((int)FooterButtonIds.FRIENDS);
		}

		UIManager.Instance.HideAll<UIPage>();
		UIManager.Instance.Show<UISocialPage>().ToggleBackButton(false);
		}
	}
	/// <summary>
	/// 额外：可能 事件监听
	/// </summary>
	private void OnCustomizeButtonClicked ()
	{
		if (footerButtons[(int)FooterButtonIds.CUSTOMIZATION].IsSelected())
		{
			return;
		}
		
		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
		{
			return;
		}
		
		if (ButtonClicked != null)
		{
			ButtonClicked((int)FooterButtonIds.CUSTOMIZATION);
		}

		UIManager.Instance.HideAll<UIPage>();
		UIManager.Instance.Hide<UIBalloon>();
		UIManager.Instance.Show<UICustomizationTabsPage>();
	}
	/// <summary>
	/// 额外：可能 事件监听
	/// </summary>
	private void OnShopButtonClicked ()
	{
		if (footerButtons[(int)FooterButtonIds.STORE].IsSelected())
		{
			return;
		}
		
		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
		{
			return;
		}
		
		if (ButtonClicked != null)
		{
			ButtonClicked((int)FooterButtonIds.STORE);
		}

		// The analytics call is sent before the branch, so it also fires when the click goes to
		// the deal section instead.
		GolfAnalytics.Instance.OnFooterButtonSendingToShop();

		// While the new-deal badge is visible, the store button jumps to the deal section in the
		// shop and does not open the plain shop page.
		if (!badgeNewDealGO.activeSelf)
		{
			UIManager.Instance.HideAll<UIPage>();
			UIManager.Instance.Hide<UIBalloon>();
			UIManager.Instance.Show<UIShopPage>();
		}
		else
		{
			Signal_OnNewDealClicked();
		}
	}
	/// <summary>
	/// 额外：可能 事件监听
	/// </summary>
	private void OnLeaderboardButtonClicked ()
	{
		if (footerButtons[(int)FooterButtonIds.LEADERBOARDS].IsSelected())
		{
			return;
		}
		
		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
		{
			return;
		}
		
		if (ButtonClicked != null)
		{
			ButtonClicked((int)FooterButtonIds.LEADERBOARDS);
		}

		UIManager.Instance.HideAll<UIPage>();
			UIManager.Instance.Hide<UIBalloon>();
			UIManager.Instance.Show<UILeaderboardPage>();
	}

	/// <summary>
	/// Open the shop at the deal section, when possible
	/// </summary>
	public void Signal_OnNewDealClicked()
	{
		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
		{
			return;
		}
		// Acts only when the deal badge is visible. An active POM, or one with a pending request,
		// wins over common promotions; if neither exists, nothing happens.
		if (IsBubbleNewDealVisible())
		{
			var hasPom = GolfPom.Instance.ExistsActivePromo || GolfPom.Instance.ShouldShowExtraBadgeForPendingRequest;
			var hasPromo = GolfPromotions.Instance.GetAllCommonPromos().Count > 0;
			if (hasPom)
				ForcePomSectionInShop();
			else if (hasPromo)
				ForcePromoSectionInShop();
		}
	}

	private static void ForcePomSectionInShop()
	{
		// Asks the header to open the shop at the section with this name.
		UIManager.Instance.Get<UIHeader>().GoToShopSection("Pom");
	}

	private static void ForcePromoSectionInShop()
	{
		UIManager.Instance.Get<UIHeader>().GoToShopSection("Promo");
	}

	/// <summary>
	/// 刷新徽章显示状态
	/// </summary>
	public void OnRefreshBadgeState()
	{
		// The free-reward balloon is hidden whenever the main page is not active, even when the
		// footer itself is inactive, because this step comes before the activeInHierarchy check.
		if (!UIManager.Instance.Get<UIMain>().isActiveAndEnabled)
		{
			HideFreeRewards();
		}

		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		SetBoxCount();

		// With no active promotions, or in offline mode, only the deal badge is hidden; the mini
		// badge keeps whatever SetBoxCount gave it.
		if (GolfPromoBadgeManager.Instance.NumActivePromotions <= 0)
		{
			HideUIElements();
			return;
		}

		if (LoginManager.Instance.PlayerLoginData.offlineMode)
		{
			HideUIElements();
			return;
		}

		// After the player has entered the shop, the MiniBadge state falls back to ShowIconOnly,
		// which only hides the deal badge.
		hideRedBadge = GolfPromoBadgeManager.Instance.enteredInShop;

		switch (GolfPromoBadgeManager.Instance.state)
		{
			case GolfPromoBadgeManager.State.Inactive:
				HideUIElements();
				break;
			case GolfPromoBadgeManager.State.FullBadge:
				if (showBalloon)
				{
					ShowNewDeal();
				}
				else
				{
					ShowMiniBadge();
				}
				break;
			case GolfPromoBadgeManager.State.NoBadge:
				ShowIconOnly();
				break;
			case GolfPromoBadgeManager.State.MiniBadge:
				if (hideRedBadge)
				{
					ShowIconOnly();
				}
				else
				{
					ShowMiniBadge();
				}
				break;
		}
	}

	private void HideUIElements()
	{
		badgeNewDealGO.SetActive(false);
	}

	private void ShowNewDeal()
	{
		badgeNewDealGO.SetActive(true);

		miniBadgeGO.SetActive(true);
		// Example: 3 boxes and 2 active promotions show "5". The free-reward balloon is hidden
		// here so it never overlaps the deal badge.
		tfMiniBadge.text = (currentBoxCount + GolfPromoBadgeManager.Instance.NumActivePromotions).ToString();

		tfNewDeal.text = LocalizationManager.Instance.GetLocaleString("promo_new_deal");
		freeRewardBaloonGo.SetActive(false);
	}

	private void ShowIconOnly()
	{
		badgeNewDealGO.SetActive(false);
	}

	private void ShowMiniBadge()
	{
		badgeNewDealGO.SetActive(false);
		miniBadgeGO.SetActive(true);
		tfMiniBadge.text = (currentBoxCount + GolfPromoBadgeManager.Instance.NumActivePromotions).ToString();
	}
	/// <summary>
	/// 显示迷你徽章及数量
	/// </summary>
	void CheckShowFacebookbadgeIncentivizer()
	{
		// Shows the mini badge with the same box-plus-promotion count as ShowMiniBadge, but leaves
		// the deal badge as it is.
		miniBadgeGO.SetActive(true);
		tfMiniBadge.text = (currentBoxCount + GolfPromoBadgeManager.Instance.NumActivePromotions).ToString();

	}
	/// <summary>
	/// Whether the new deal badge or the free reward balloon is currently shown
	/// </summary>
	/// <returns></returns>
	public bool AreBadgesActive()
	{
		bool isSomeBadgeActive = false;


		// A missing reference to either object returns false, even if the other object is active.
		if (badgeNewDealGO == null)
		{
			return false;
		}

		if (freeRewardBaloonGo == null)
		{
			return false;
		}

		// Uses activeInHierarchy, so a badge under an inactive parent counts as not active.
		isSomeBadgeActive = badgeNewDealGO.activeInHierarchy || freeRewardBaloonGo.activeInHierarchy;

		return isSomeBadgeActive;
	}

	/// <summary>
	/// Shows the free rewards.
	/// </summary>
	public void ShowFreeRewards()
	{
		// The balloon is suppressed while the deal badge is visible, matching ShowNewDeal, which
		// hides it.
		if (!IsBubbleNewDealVisible())
		{
			freeRewardBaloonGo.SetActive(true);
			tfFreeRewardBaloon.text = LocalizationManager.Instance.GetLocaleString("free_rewards_baloon");
		}
	}

	/// <summary>
	/// Hides the free rewards.
	/// </summary>
	public void HideFreeRewards()
	{
		freeRewardBaloonGo.SetActive(false);
	}

	public bool IsFreeRewardBalloonActive()
	{
		// The null check comes first, so a missing reference returns false and does not throw.
		return freeRewardBaloonGo != null && freeRewardBaloonGo.activeInHierarchy;
	}

	public bool IsNewDealBadgeActive()
	{
		return badgeNewDealGO != null && badgeNewDealGO.activeInHierarchy;
	}

	public bool IsMiniBadgeActive()
	{
		return miniBadgeGO != null && miniBadgeGO.activeInHierarchy;
	}

	bool IsBubbleNewDealVisible()
	{
		// Uses activeSelf, the object's own flag, so this is true even when a parent is inactive,
		// unlike IsNewDealBadgeActive.
		return badgeNewDealGO.activeSelf;
	}

	bool IsfreeRewardBaloonVisible()
	{
		return freeRewardBaloonGo.activeSelf;
	}

	#endregion
}
