/*
 * Runs the screen for a multiplayer challenge room. On show it reads the room state from
 * FriendsManager.Instance.Challenges, builds a seat list and fills the fixed playerInfoItems
 * slots. Event handlers are added in InvokeShowStart and removed in InvokeHideEnd, and they keep
 * the slots current. The host picks the game mode and tier, which UpdateGameMode and
 * SendScrollerIndexChanged push to the tiers scroller and then to the room; guests see fake mode
 * buttons and a locked scroller. usersInRoom is the shared slot model: OnUsersStatusChanged
 * rebuilds it from seats, and UpdateRushRank attaches the last match ranks, re-sorts it and marks
 * tied scores.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIRoomPage : UIPage, IChatPage
{
	//################################################################################################################################################################
	//# CLASS CONTENTS																																 #
	//################################################################################################################################################################
	// -- EXTERNAL REFERENCES
	[SerializeField]
	private Text TfClassicLabel;
	[SerializeField]
	private Text TfRushLabel;
	
	[SerializeField]
	private UIEnhancedButton BtPlayClassic;
	[SerializeField]
	private UIEnhancedButton BtPlayRush;
	[SerializeField]
	private GameObject BackButton;

	[SerializeField]
	private GameObject StrokeBtClassic;
	[SerializeField]
	private GameObject StrokeBtRush;
	[SerializeField]
	private GameObject ShadowBtClassic;
	[SerializeField]
	private GameObject ShadowBtRush;

	[SerializeField]
	private UITiersScroller TiersScroller;

	[SerializeField]
	private Button btPlayNow;
	[SerializeField]
	private Text TfPlayNowLabel;

	[SerializeField]
	private GameObject matchInProgressGo;
	[SerializeField]
	private Text tfMatchInProgress;

	[SerializeField]
	private Text tfChat;
    [SerializeField]
    private UIChatPanel chatPanel;
    [SerializeField]
	private UIChatMenu chatMenu;

	[SerializeField]
	private GameObject FakeBtClassic;
	[SerializeField]
	private GameObject FakeBtRush;

	[SerializeField]
	private Text tfFakeBtClassic;
	[SerializeField]
	private Text tfFakeBtRush;

	[SerializeField]
	private UIPlayerInfoItem[] playerInfoItems;

	/// <summary>
	/// Fetched from UIManager on the first show and reused after that.
	/// </summary>
	private UISharedBackground backGround;
	/// <summary>
	/// True when no room exists yet, or when the local player's id equals the room host id.
	/// UpdateUserIsHost recomputes it, and it gates the mode buttons, the scroller, Play Now and
	/// the chat category.
	/// </summary>
	private bool isUserHost;
	/// <summary>
	/// Mirrors Challenges.HasRoom at show time and on every seat update. SendScrollerIndexChanged
	/// sends nothing while it is false.
	/// </summary>
	private bool isRoomReady;
	/// <summary>
	/// True only while the scroller is being rebuilt. SendScrollerIndexChanged checks it and sends
	/// nothing during a rebuild.
	/// </summary>
	private bool isInitializingScroller;

	/// <summary>
	/// A negative value means it has not been read yet; QuitRoom loads it once from config, with a
	/// default of 0.5 seconds.
	/// </summary>
	private float maxWaitExitTime = -1f;
	/// <summary>
	/// When it is true at show time, it is cleared and RewardCoroutine runs once.
	/// </summary>
	public static bool FromRewardPage = false;

	/// <summary>
	/// Slot model in display order: entry i is given to playerInfoItems[i].
	/// </summary>
	private List<UIPlayerInfoItem.Data> usersInRoom = new List<UIPlayerInfoItem.Data>();
	/// <summary>
	/// A snapshot of the room seats, or a single occupied seat for the local player when no room
	/// exists yet.
	/// </summary>
	private List<Seat> seats = new List<Seat>();

	/// <summary>
	/// One shared placeholder instance, added once for each unused slot, so the same object can
	/// appear several times in usersInRoom.
	/// </summary>
	private static UIPlayerInfoItem.Data emptyPlayer = new UIPlayerInfoItem.Data() { Status = UIPlayerInfoItem.Status.Empty };
	//================================================================================================================
	// UNITY + UI CALLBACKS
	//================================================================================================================
	protected override void InvokeShowStart()
	{
		base.InvokeShowStart();
		// The header and footer stay hidden while the room page is open; QuitRoomDelayed brings
		// the footer back.
		UIManager.Instance.Hide<UIFooter>();
		UIManager.Instance.Hide<UIHeader>();

		BackButton.SetActive(true);

		if (backGround == null)
		{
			backGround = UIManager.Instance.Get<UISharedBackground>();
		}

		backGround.SkipAnimation = true;
		UIManager.Instance.Show<UISharedBackground>();

		TfClassicLabel.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_standard");
		TfRushLabel.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_rush");
		TfPlayNowLabel.text = LocalizationManager.Instance.GetLocaleString("menu_play_now");
		tfMatchInProgress.text = LocalizationManager.Instance.GetLocaleString("friends_challenge_match_in_progress");
		tfChat.text = LocalizationManager.Instance.GetLocaleString("menu_chat");

		tfFakeBtClassic.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_standard");
		tfFakeBtRush.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_rush");

		// Runs after the fake button labels get their localized text, because the alignment uses
		// each label's preferredWidth.
		UpdateFakeButtonsAlignForGuest();

		// Removing before adding keeps a repeated show from registering every handler twice.
		// Removing a delegate that was never added does nothing.
		UnsubscribeDelegates();
		SubscribeDelegates();
		chatPanel.Init(this);

        // The host flag must be set before UpdateGameMode and UpdateScrollerInteractable, since
        // both read it to choose between host and guest controls.
        UpdateUserIsHost();
		isRoomReady = FriendsManager.Instance.Challenges.HasRoom;

		for (int i = 0; i < playerInfoItems.Length; i++)
		{
			playerInfoItems[i].ToggleVisibility(enabled: true);
		}

		FriendsChallenges.ChallengeTierInfo currentTierInfo = FriendsManager.Instance.Challenges.GetCurrentTierInfo();
		// Rebuilds the scroller at the room's current tier index without sending a tier change,
		// because isInitializingScroller is set during the rebuild.
		UpdateGameMode(currentTierInfo.gameMode, currentTierInfo.tierIndex);
		UpdateScrollerInteractable(isUserHost);

		seats.Clear();
		if (!isRoomReady)
		{
			seats.Add(Seat.NewOccupied(PlayerData.Instance.Id)); // It's my room
		}
		else
		{
			seats.AddRange(FriendsManager.Instance.Challenges.RoomSeats);
		}

		if (!isRoomReady && seats.Count <= 0)
		{
			// My room is not ready yet, it's a weird situation, let's just go back to the friend's list
			UIManager.Instance.Show<UISocialPage>().ToggleBackButton(show: false);
			return;
		}

		// Clearing usersInRoom means no old entry matches by UserId, so OnUsersStatusChanged
		// builds fresh data for every seat.
		usersInRoom.Clear();
		OnUsersStatusChanged(seats);

		// Returns at once when there are no last match results.
		UpdateRushRank();

		if (FromRewardPage)
		{
			FromRewardPage = false;
			StartCoroutine(RewardCoroutine());
		}
	}	

	protected override void InvokeHideEnd()
	{
		UnsubscribeDelegates();
		base.InvokeHideEnd();
	}
	public override void PlayShowSound()
	{
		// nothing here
	}
	public override void PlayHideSound()
	{
		// nothing here
	}

	public override void OnBackButton()
	{
		// The hardware back button goes through the same leave confirmation as the exit button.
		Signal_OnBtExitRelease();
	}

	//================================================================================================================
	// VISUAL SIGNALS
	//================================================================================================================
	public void Signal_OnBtExitRelease()
	{
		// While the host is waiting for the match to start, leaving is ignored entirely.
		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) // trying to leave while I'm waiting to start
		{
			return;
		}

		// Shows a yes/no confirmation popup; QuitRoom is passed as the callback that performs the
		// leave.
		UIFeedbackButtonsPopup.SetupAndShow("friends_challenge_leave_room_sure",
			"menu_no",
			"menu_yes",
			null,
			QuitRoom,
			true);
    }

	public void Signal_OnBtPlayClassicRelease()
	{
		if (!UIManager.IsInputValid)
		{
			return;
		}

		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) // trying to change the game mode while I'm waiting to start
		{
			return;
		}

        // Keeps the current scroller index across the mode switch. For example, index 2 in rush
        // becomes index 2 of the standard tier list, and the tier at that index is then sent.
        int newIdx = TiersScroller.scrollerController.GetActualItemIdx();
        this.UpdateGameMode(GameManager.GameplayTypes.standard, newIdx);

		this.SendScrollerIndexChanged(newIdx);
	}
	public void Signal_OnBtPlayRushRelease()
	{
		if (!UIManager.IsInputValid)
		{
			return;
		}

		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) // trying to change the game mode while I'm waiting to start
		{
			return;
		}

        int newIdx = TiersScroller.scrollerController.GetActualItemIdx();
        this.UpdateGameMode(GameManager.GameplayTypes.rush, newIdx);

		this.SendScrollerIndexChanged(newIdx);
	}

	public void Signal_OnEmptyUserReleased()
	{
		if (!UIManager.IsInputValid)
		{
			return;
		}

		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) // trying to change the game mode while I'm waiting to start
		{
			return;
		}

		// A tap on an empty slot opens the social page with its back button shown.
		GameAudioManager.Instance.PlaySound("click", false);
		UIManager.Instance.Show<UISocialPage>().ToggleBackButton(show: true);
		UIManager.Instance.Hide<UIFooter>();
	}

	public void Signal_OnBtPlayRelease()
	{
		if (!UIManager.IsInputValid)
		{
			return;
		}

		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) // trying to do this click while I'm waiting to start
		{
			return;
		}

		// Only the host can start the match.
		if (!this.isUserHost)
		{
			return;
		}

		FriendsManager.Instance.Challenges.RequestRoomMatchStart();

		// Hidden right after the request so it cannot be pressed twice. The default case of
		// OnRoomStatusChanged shows it again.
		this.btPlayNow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Assumes the clicked player has RankData. Points are toggled on every slot whose score equals
	/// the clicked score, so all tied players flip together.
	/// </summary>
	public void Signal_OnRankStopwatchClicked(UIPlayerInfoItem player)
	{
		for (int i = 0; i < this.playerInfoItems.Length; i++)
		{
			if (this.playerInfoItems[i].UserData.RankData != null && this.playerInfoItems[i].UserData.RankData.score == player.UserData.RankData.score)
			{
				this.playerInfoItems[i].TogglePoints();
			}
		}
	}
    //================================================================================================================
    // AUXILIAR METHODS
    //================================================================================================================	
    private void UnsubscribeDelegates()
	{
		FriendsManager.Instance.Challenges.OnUsersStatusUpdated -= this.OnUsersStatusChanged;
		FriendsManager.Instance.Challenges.OnTierIdUpdated -= this.OnTierUpdated;
		FriendsManager.Instance.Challenges.OnMatchStatusChanged -= this.OnRoomStatusChanged;
		FriendsManager.Instance.Challenges.OnHostIdUpdated -= this.OnHostIdUpdated;
		FriendsManager.Instance.Challenges.OnPlayingUsersUpdated -= this.OnPlayingUsersUpdated;
		FriendsManager.Instance.Challenges.OnStartMatchAborted -= this.OnStartMatchAborted;
		FriendsManager.Instance.Challenges.OnUserHasJoined -= this.OnUserHasJoined;
		FriendsManager.Instance.Challenges.OnUsersInfoUpdated -= this.OnUsersInfoChanged;
		
		Manager<ChatManager>.Instance.OnRoomChatMessageReceived -= this.OnChatMessageReceived;
	}

	private void SubscribeDelegates()
	{
		FriendsManager.Instance.Challenges.OnUsersStatusUpdated += this.OnUsersStatusChanged;
		FriendsManager.Instance.Challenges.OnTierIdUpdated += this.OnTierUpdated;
		FriendsManager.Instance.Challenges.OnMatchStatusChanged += this.OnRoomStatusChanged;		
		FriendsManager.Instance.Challenges.OnHostIdUpdated += this.OnHostIdUpdated;
		FriendsManager.Instance.Challenges.OnPlayingUsersUpdated += this.OnPlayingUsersUpdated;
		FriendsManager.Instance.Challenges.OnStartMatchAborted += this.OnStartMatchAborted;
		FriendsManager.Instance.Challenges.OnUserHasJoined += this.OnUserHasJoined;
		FriendsManager.Instance.Challenges.OnUsersInfoUpdated += this.OnUsersInfoChanged;

		Manager<ChatManager>.Instance.OnRoomChatMessageReceived += this.OnChatMessageReceived;
	}

	/// <summary>
	/// Sends the tier at scroller index idx to the room. It does nothing for guests, before the
	/// room exists, during a scroller rebuild or for an index out of range; for example, idx 5 with
	/// four tier entries returns without sending.
	/// </summary>
	private void SendScrollerIndexChanged(int idx)
	{
		if (!this.isUserHost) // not necessary, but security...
		{
			return;
		}

		if (!this.isRoomReady)
		{
			return;
		}

		if (this.isInitializingScroller)
		{
			return;
		}

		if (idx < 0 || idx >= this.TiersScroller.tierEntries.Count)
		{
			return;
		}

		TierConfig tierConfig = this.TiersScroller.tierEntries[idx];

		// Play Now shows only when all seats are ready, the user is host, at least two users have
		// joined, and the tier is not marked coming soon for challenges.
		this.btPlayNow.gameObject.SetActive(FriendsManager.Instance.Challenges.GetCurrentMatchStatus() == golf.room_status_changed.status_enum.AllSeatsReady
												&& this.isUserHost 
												&& AreThereAtLeastTwoJoinedUsers() 
                                                && tierConfig.isComingSoonInChallenge == false);

		FriendsManager.Instance.Challenges.SendChangeTier(tierConfig.ID);
	}

	private void UpdateUserIsHost()
    {
		// With no room yet, the local player counts as host of their own pending room.
		this.isUserHost = !FriendsManager.Instance.Challenges.HasRoom || PlayerData.Instance.Id == FriendsManager.Instance.Challenges.RoomHostId;
	}

	private void QuitRoom()
	{		
		// An active BackButton acts as a one-time guard: it is hidden right away, so a second
		// confirmation cannot leave twice.
		if (this.BackButton.activeSelf)
        {
			if (this.maxWaitExitTime < 0)
			{
				this.maxWaitExitTime = ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("maxExitTierTime", 0.5f);
			}
			// The wait is the round-trip time converted from milliseconds to seconds, capped by
			// the config value. For example, an RTT of 180 gives 0.18 s, and an RTT of 900 with
			// the default cap gives 0.5 s.
			float timeToWaitAndCancel = Mathf.Min(GolfNetworkManager.Instance.GetRawRTT() * 0.001f, this.maxWaitExitTime);

			this.BackButton.gameObject.SetActive(false);

			FriendsManager.Instance.Challenges.LeaveCurrentRoom();

			StartCoroutine(QuitRoomDelayed(timeToWaitAndCancel));
		}
    }

	/// <summary>
	/// After the delay, the local teardown is skipped if the game has already started playing.
	/// </summary>
	IEnumerator QuitRoomDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);

		bool alreadyEnteredInGame = GameManager.Instance.IsStartedPlaying;
		if (!alreadyEnteredInGame)
		{
			QuitRoomDelayed();
		}
	}

    /// <summary>
    /// Quits the game state at once, then returns to the social page without its back button and
    /// restores the footer.
    /// </summary>
    private void QuitRoomDelayed()
    {
        GameManager.Instance.QuitGameInstantly(true);

        UIManager.Instance.Show<UISocialPage>().ToggleBackButton(show: false);
        UIManager.Instance.Show<UIFooter>();     
    }

	private void UpdateFakeButtonsAlignForGuest()
	{
		Vector3 rushPosition = FakeBtRush.transform.localPosition;
		Vector3 classicPosition = FakeBtClassic.transform.localPosition;

        // Moves the button along x by minus half of (label x plus label preferred width minus half
        // the button width). For example, label x 40, width 120 and button width 200 give -0.5 ×
        // (40 + 120 − 100) = −30. The y and z values are kept.
        float newRushPosX = -0.5f * (this.tfFakeBtRush.transform.localPosition.x
            + this.tfFakeBtRush.preferredWidth - 0.5f * FakeBtRush.GetComponent<RectTransform>().sizeDelta.x);
        float newClassicPosX = -0.5f * (this.tfFakeBtClassic.transform.localPosition.x
            + this.tfFakeBtClassic.preferredWidth - 0.5f * FakeBtClassic.GetComponent<RectTransform>().sizeDelta.x);

        FakeBtRush.transform.localPosition = new Vector3(newRushPosX, rushPosition.y, rushPosition.z);
        FakeBtClassic.transform.localPosition = new Vector3(newClassicPosX, classicPosition.y, classicPosition.z);
    }

	/// <summary>
	/// Hosts get the two real buttons: the selected mode is scaled to 1.2, has a stroke and cannot
	/// be pressed, and the other is scaled to 0.95, has a shadow and can be pressed. Guests see
	/// only the fake button for the current mode.
	/// </summary>
	private void SelectButton(GameManager.GameplayTypes gameplayType)
	{
		bool rushSelected = gameplayType == GameManager.GameplayTypes.rush;

		// buttons to change game mode - they're hidden for guests
		this.BtPlayClassic.gameObject.SetActive(this.isUserHost);
		this.BtPlayRush.gameObject.SetActive(this.isUserHost);

		// fake buttons that indicate the game mode - they're visible for guests
		this.FakeBtClassic.gameObject.SetActive(!this.isUserHost && !rushSelected);
		this.FakeBtRush.gameObject.SetActive(!this.isUserHost && rushSelected);

		if (this.isUserHost)
		{
			// classic
			this.BtPlayClassic.interactable = rushSelected && this.isUserHost;
			this.StrokeBtClassic.SetActive(!rushSelected);
			this.ShadowBtClassic.SetActive(rushSelected);
			this.BtPlayClassic.transform.localScale = !rushSelected ? Vector3.one * 1.2f : Vector3.one * 0.95f;

			// rush
			this.BtPlayRush.interactable = !rushSelected && this.isUserHost;
			this.StrokeBtRush.SetActive(rushSelected);
			this.ShadowBtRush.SetActive(!rushSelected);
			this.BtPlayRush.transform.localScale = rushSelected ? Vector3.one * 1.2f : Vector3.one * 0.95f;
		}
	}

	private void UpdateGameMode(GameManager.GameplayTypes gameMode, int forcedIdx = -1)
	{
		// The flag stays set for the whole rebuild so that index changes during it are not sent as
		// tier changes. forcedIdx -1 is passed through when no index is given.
		this.isInitializingScroller = true;
		this.TiersScroller.InitScroller(ConfigurationManager.Instance.TiersConfigs.TiersConfigByID, (int)gameMode, forcedIdx, true);
		this.isInitializingScroller = false;

		this.SelectButton(gameMode);

		// The selected mode is stored after the buttons are updated; OnTierUpdated compares
		// against this value later.
		GameManager.Instance.SelectedGameplayType = gameMode;
	}

	private void UpdateScrollerInteractable(bool interactable)
	{
		this.TiersScroller.btScrollLeft.interactable = interactable;
		this.TiersScroller.btScrollRight.interactable = interactable;
		this.TiersScroller.scrollerController.GetComponent<ScrollRect>().enabled = interactable;

		// Guests always keep the back button. The host loses it whenever the scroller is locked,
		// for example on GoToBuildPage.
		BackButton.SetActive(interactable || !this.isUserHost);
	}	

	/// <summary>
	/// Status is chosen in priority order: no user id gives Empty, rank data gives Reward, a
	/// reserved seat gives Invited, and anything else gives Default.
	/// </summary>
	private void UpdatePlayerStatus(UIPlayerInfoItem.Data player, Seat.State newStatus)
    {        
        if (player.UserId == null)
        {
            player.Status = UIPlayerInfoItem.Status.Empty;
        }
        else if (player.RankData != null)
        {
            player.Status = UIPlayerInfoItem.Status.Reward;
        }
        else if (newStatus == Seat.State.Reserved)
        {
            player.Status = UIPlayerInfoItem.Status.Invited;
        }
        else
        {
            player.Status = UIPlayerInfoItem.Status.Default;
        }
    }

    /// <summary>
    /// A reused buffer. Its contents are copied into a new usersInRoom list on every update.
    /// </summary>
    private List<UIPlayerInfoItem.Data> newUsers = new List<UIPlayerInfoItem.Data>();

    /// <summary>
    /// Rebuilds usersInRoom from seats. It reuses existing data objects matched by UserId, which
    /// keeps their name, sprite and rank, and creates new data for unmatched seats. The list is
    /// sorted, then padded with the empty placeholder up to the slot count.
    /// </summary>
    private void OnUsersStatusChanged(List<Seat> seats)
	{
        this.isRoomReady = FriendsManager.Instance.Challenges.HasRoom;
        newUsers.Clear();
        for (int i = 0; i < seats.Count; i++)
        {
            Seat seat = seats[i];

            UIPlayerInfoItem.Data newPlayer = null;

            for (int j = 0; j < this.usersInRoom.Count; j++)
            {
                UIPlayerInfoItem.Data auxPlayerData = this.usersInRoom[j];
                if (auxPlayerData.UserId == seat.UserId)
                {
                    newPlayer = auxPlayerData;
                    break;
                }
            }

            if (newPlayer != null)
            {
                newPlayer.IsHost = seat.UserId == FriendsManager.Instance.Challenges.RoomHostId;
                // A seat that went back to reserved drops its old rank, so its status falls to
                // Invited rather than Reward.
                if (seat.CurrentState == Seat.State.Reserved)
                {
                    newPlayer.RankData = null;
                }

                UpdatePlayerStatus(newPlayer, seat.CurrentState);
            }
            else
            {
                newPlayer = new UIPlayerInfoItem.Data
                {
                    UserId = seat.UserId,
                    Status = seat.CurrentState == Seat.State.Occupied ? UIPlayerInfoItem.Status.Default
                                                                        : UIPlayerInfoItem.Status.Invited,
                    IsThePlayer = seat.UserId == PlayerData.Instance.CoreDetails.Id,
                    IsHost = this.isRoomReady ? seat.UserId == FriendsManager.Instance.Challenges.RoomHostId
                                                : this.isUserHost,
                    UserSprite = null, // we want it to be null, null is how we know when to hide the profile picture
                    RankData = null,
                    UserName = UIPlayerInfoItem.FindPlayerName(seat.UserId),
                };
            }
            this.newUsers.Add(newPlayer);
        }

        // Only real seats are sorted, so the empty placeholders always end up in the last slots.
        this.newUsers.Sort(UIPlayerInfoItem.Data.CompareDataSorting);

        for (int i = seats.Count; i < this.playerInfoItems.Length; i++)
        {
            this.newUsers.Add(UIRoomPage.emptyPlayer);
        }
        this.usersInRoom = new List<UIPlayerInfoItem.Data>(this.newUsers);

        // When results exist, UpdateRushRank does the slot setup instead, because it must attach
        // ranks and re-sort first.
        MatchResultsData matchResults = FriendsManager.Instance.Challenges.GetLastMatchResults();

        if (matchResults != null)
        {
            UpdateRushRank();
        }
        else
        {
            for (int i = 0; i < this.playerInfoItems.Length; i++)
            {
                this.playerInfoItems[i].Setup(i + 1, this.usersInRoom[i]);
            }
        }

        // Both refreshes use freshly read room state, so the in-progress markers and Play Now
        // match the new seat list.
        this.OnPlayingUsersUpdated(FriendsManager.Instance.Challenges.GetPlayingUsers()); // updates the players in MatchInProgress
        this.OnRoomStatusChanged(FriendsManager.Instance.Challenges.GetCurrentMatchStatus());
    }


    /// <summary>
    /// Applies a tier change from the room. A different mode rebuilds the whole scroller at the
    /// received index; the same mode only scrolls when the index differs, which avoids a rebuild.
    /// </summary>
    private void OnTierUpdated(FriendsChallenges.ChallengeTierInfo tierInfo)
	{

		if (GameManager.Instance.SelectedGameplayType != tierInfo.gameMode)
		{
			GameManager.Instance.SelectedGameplayType = tierInfo.gameMode;
			this.SelectButton(tierInfo.gameMode);

			this.isInitializingScroller = true;
			this.TiersScroller.InitScroller(ConfigurationManager.Instance.TiersConfigs.TiersConfigByID, (int)tierInfo.gameMode, tierInfo.tierIndex, true);
			this.isInitializingScroller = false;
		}
		else
		{
			if (tierInfo.tierIndex != this.TiersScroller.scrollerController.GetActualItemIdx())
			{
				this.TiersScroller.scrollerController.SetScrollActualItemIdx(tierInfo.tierIndex);
			}
		}
	}


	/// <summary>
	/// On HostDataReady, Play Now is hidden and the match-in-progress marker is shown. On
	/// GoToBuildPage, both are hidden and the scroller is locked. Any other status restores the
	/// normal controls and re-evaluates Play Now.
	/// </summary>
	private void OnRoomStatusChanged(golf.room_status_changed.status_enum status)
	{
		switch (status)
        {
			case golf.room_status_changed.status_enum.HostDataReady:
				{
					this.btPlayNow.gameObject.SetActive(false);
					this.matchInProgressGo.SetActive(true);
					UpdateScrollerInteractable(isUserHost);
				}
				break;

            case golf.room_status_changed.status_enum.GoToBuildPage:
                {
                    this.btPlayNow.gameObject.SetActive(false);
                    this.matchInProgressGo.SetActive(false);
                    UpdateScrollerInteractable(false);
                }
                break;

            default:
                {
                    this.btPlayNow.gameObject.SetActive(isUserHost 
                                                        && AreThereAtLeastTwoJoinedUsers() 
                                                        && !FriendsManager.Instance.Challenges.GetCurrentTierInfo().isComingSoon);
                    this.matchInProgressGo.SetActive(false);
                    UpdateScrollerInteractable(isUserHost);
                }
                break;
		}
	}

	private void OnUserHasJoined(int prevCount, int nextCount)
	{
		// The join sound plays only when the count goes up and is not already playing, so several
		// joins do not stack the sound.
		if (nextCount > prevCount)
        {
			if (!GameAudioManager.Instance.IsPlayingSound("opponent_counter"))
            {
				GameAudioManager.Instance.PlaySound("opponent_counter", false);
			}
			
		}
	}

	/// <summary>
	/// Counts entries with Default status or the host flag; invited, empty and non-host reward
	/// entries do not count. For example, a host with one invited friend gives 1, which returns
	/// false.
	/// </summary>
	private bool AreThereAtLeastTwoJoinedUsers()
    {
        if (this.usersInRoom == null)
        {
            return false;
        }

		int count = 0;
        for (int i = 0; i < this.usersInRoom.Count; i++)
        {
            if (this.usersInRoom[i].Status == UIPlayerInfoItem.Status.Default
                || this.usersInRoom[i].IsHost)
            {
				count++;
            }
        }

		return count >= 2;
    }

	private void OnHostIdUpdated(string hostId)
	{
		// The host flag is recomputed first, because every refresh that follows reads it.
		this.UpdateUserIsHost();
		this.UpdateScrollerInteractable(this.isUserHost);
		this.SelectButton(GameManager.Instance.SelectedGameplayType);
		this.OnRoomStatusChanged(FriendsManager.Instance.Challenges.GetCurrentMatchStatus());
	}

	/// <summary>
	/// Only slots with Default status are marked in-progress or cleared; invited, empty and reward
	/// slots are left untouched.
	/// </summary>
	private void OnPlayingUsersUpdated(List<string> users)
	{
		for (int i = 0; i < this.playerInfoItems.Length; i++)
		{
			UIPlayerInfoItem item = this.playerInfoItems[i];

			if (item.UserData.Status != UIPlayerInfoItem.Status.Default)
			{
				continue;
			}

			if (users.Contains(item.UserData.UserId))
			{
				item.ToggleMatchInProgress(true);
			}
			else
			{
				item.ToggleMatchInProgress(false);
			}
		}		

		this.UpdateChatMessagesStatus();
	}

	private void OnStartMatchAborted(bool isHost)
    {
	}

	/// <summary>
	/// Each slot shows the first stored room message from its user, or is cleared. The second
	/// argument is false here and true for a message that has just arrived.
	/// </summary>
	private void UpdateChatMessagesStatus()
    {
		List<ChatManager.ChatMessageInfo> currentMessages = FriendsManager.Instance.Challenges.GetChatMessages();

		for (int i = 0; i < this.playerInfoItems.Length; i++)
        {
			UIPlayerInfoItem item = this.playerInfoItems[i];

			ChatManager.ChatMessageInfo messageInfo = currentMessages.Find(o => (o.userId == item.UserData.UserId));

			if (messageInfo != null)
			{
				item.SetChatMessage(messageInfo.messageId, false);
			}
			else
			{
				// this player doesn't have any messages visible
				item.ClearChat();
			}
        }
	}

    /// <summary>
    /// Shows the incoming message on every slot whose user id matches it.
    /// </summary>
    private void OnChatMessageReceived(ChatManager.ChatMessageInfo messageInfo)
    {
        Manager<ChatManager>.Instance.Log("OnChatMessageReceived: playerId: " + messageInfo.userId + " messageId: " + messageInfo.messageId + " messageCategory: " + messageInfo.messageCategory, CustomLogger.MessageType.Normal);

        for (int i = 0; i < this.playerInfoItems.Length; i++)
        {
            UIPlayerInfoItem item = this.playerInfoItems[i];

            if (item.UserData.UserId == messageInfo.userId)
            {
                item.SetChatMessage(messageInfo.messageId, true);
            }
        }
    }

	/// <summary>
	/// Refreshes the stored names first, then redraws the names only on slots that hold a user id.
	/// </summary>
	private void OnUsersInfoChanged()
	{
        for (int i = 0; i < this.usersInRoom.Count; i++)
        {
            UIPlayerInfoItem.Data auxPlayerData = this.usersInRoom[i];
			if (!string.IsNullOrEmpty(auxPlayerData.UserId))
            {
				auxPlayerData.UserName = UIPlayerInfoItem.FindPlayerName(auxPlayerData.UserId);
			}
		}

		for (int i = 0; i < this.playerInfoItems.Length; i++)
		{
            UIPlayerInfoItem item = this.playerInfoItems[i];
			if (item.UserData == null)
			{
				continue;
			}

			if (string.IsNullOrEmpty(item.UserData.UserId))
            {
				continue;
            }
            
			this.playerInfoItems[i].UpdatePlayerName();
		}
	}
	
	/// <summary>
	/// Hides every slot, waits one frame, then reveals the slots one by one 0.15 s apart, each with
	/// an animation and a sound. With four slots, the last reveal starts at 0.45 s.
	/// </summary>
	IEnumerator RewardCoroutine()
	{
		foreach (UIPlayerInfoItem player in playerInfoItems)
			player.ToggleVisibility(enabled: false);
		yield return null;
		foreach (UIPlayerInfoItem player in playerInfoItems)
		{
			player.ToggleVisibility(enabled: true);
			player.PlayRewardAnim();
			GameAudioManager.Instance.PlaySound("menu_rew_players", false);
			yield return new WaitForSeconds(.15f);
		}
	}

	public void OnChatPanelClosed()
	{
		this.chatMenu.OnChatHideClick();
	}

	public void SendChat(ChatManager.ChatIDs messageId, ChatManager.ChatCategories messageCategory)
	{
		Manager<ChatManager>.Instance.Log("SendChat messageId: " + messageId + " messageCategory: " + messageCategory, CustomLogger.MessageType.Normal);

		Manager<ChatManager>.Instance.SendRoomChat(messageId, messageCategory);
	}

	public ChatManager.ChatCategories GetDefaultChatCategory()
	{
		// The host sends in the host room chat category, and everyone else in the plain room
		// category.
		return this.isUserHost ? ChatManager.ChatCategories.chat_host_room : ChatManager.ChatCategories.chat_room;
	}

	/// <summary>
	/// Expects at least one rank entry when results exist. It links ranks to users by
	/// PlayerLongUserId, updates status for everyone except invited users, sorts, and fills the
	/// slots.
	/// </summary>
	public void UpdateRushRank()
    {
		MatchResultsData matchResults = FriendsManager.Instance.Challenges.GetLastMatchResults();

		if (matchResults == null)
        {
			return;
        }

		// Tracks runs of equal scores in sorted order. The first entry of a run gets stopwatch 1
		// and later entries get 2, 3 and so on. For example, scores 10, 10, 8 give stopwatches 1
		// and 2 to the first two slots, then the run resets at 8.
		int auxScore = matchResults.Ranks[0].score;
		int lastRank = 0;

		for (int i = 0; i < this.usersInRoom.Count; i++)
        {
			UIPlayerInfoItem.Data player = this.usersInRoom[i];

			PlayerInRankData playerRank = null;
			for (int j = 0; j < matchResults.Ranks.Count; j++)
            {
				PlayerInRankData rank = matchResults.Ranks[j];
				if (player.UserId == rank.PlayerLongUserId)
                {
					playerRank = rank;
					break;
				}
			}
			player.RankData = playerRank;

            if (player.Status != UIPlayerInfoItem.Status.Invited)
			{
				this.UpdatePlayerStatus(player, Seat.State.Occupied);
			}
		}

		this.usersInRoom.Sort(UIPlayerInfoItem.Data.CompareDataSorting);

		// usersInRoom was padded to the slot count, so each index has a matching slot.
		for (int i = 0; i < this.usersInRoom.Count; i++)
		{
			UIPlayerInfoItem auxPlayerItem = this.playerInfoItems[i];
			UIPlayerInfoItem.Data auxPlayerData = this.usersInRoom[i];			

			auxPlayerItem.Setup(i + 1, auxPlayerData);

			if (auxPlayerData.RankData == null)
			{
                continue;
			}

			// Slot 0 has nothing before it to tie with; a tie gives it its stopwatch only when
			// slot 1 is handled.
			if (i <= 0)
            {
                continue;
            }

			int newScore = auxPlayerData.RankData.score;
			if (newScore != auxScore)
			{
				auxScore = newScore;
				lastRank = 0;
			}
			else
			{
				if (lastRank == 0)
				{
					UIPlayerInfoItem winnerPlayerItem = this.playerInfoItems[i - 1];
					winnerPlayerItem.ToggleStopwatch(1);
					lastRank++;
				}

				lastRank++;
				auxPlayerItem.ToggleStopwatch(lastRank);
			}			
		}
	}
}
