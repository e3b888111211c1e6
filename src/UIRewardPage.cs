/*
 * Drives the post-match reward screen. On show it reads the last match results from the game
 * manager, sets up the header, tier logo and mode icon, and subscribes to rank stopwatch, chat and
 * match-abort events. It then starts a coroutine that reveals, in order, the win banner, the rank
 * rows, gold, XP, level-up popups and any box. UpdateRankItems fills the rows, first with ranked
 * players and then with players who left, and fetches avatars through the sprite cache, keeping
 * them locally keyed by the hash of the avatar URL. The back and play-again buttons stay hidden,
 * and the back key is ignored, until the coroutine finishes and clears its handle. Every handler
 * added on show is removed on hide.
 */
using DALTETEC.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI Reward page.
/// </summary>
public class UIRewardPage : UIPage, IChatPage
{
	#region Vars
    /// <summary>
    /// Row widgets indexed in rank order. Ranked players fill the slots from 0 and players who left
    /// fill the slots after them. Chat and avatar updates address rows by this same index.
    /// </summary>
    [SerializeField] private UIRewardInfo[] OthersRanks;

    [SerializeField] private GameObject TierLogoObj;
	[SerializeField] private GameObject TierModeObj;

    [SerializeField] private GameObject XpReward;
	[SerializeField] private GameObject BoxReward;
	[SerializeField] private Animation BoxAnim;
	[SerializeField] private GameObject BoxFull;
	[SerializeField] private GameObject GoldReward;
	[SerializeField] private GameObject YouWin;

	[SerializeField] private GameObject BtBack;
    [SerializeField] private GameObject BtPlayAgain;

    [SerializeField] private Text GamePlayModeText;
    [SerializeField] private Text BtPlayAgainText;
    [SerializeField] private Image TierLogo;
    [SerializeField] private Image RushModeIcon;
    [SerializeField] private Image StandardModeIcon;

    [SerializeField] private Text XpText;
    [SerializeField] private Text GoldText;
    [SerializeField] private Image BoxIcon;
    [SerializeField] private Text BoxText;
	[SerializeField] private Text BoxFullText;
	[SerializeField] private Text WinText;

	[SerializeField] private UIChatMenu ChatButton;
	[SerializeField] private UIChatPanel chatPanel;
	[SerializeField] private Text TfChat;

    /// <summary>
    /// Snapshot of the game manager's results. It is refreshed on show, by SetTierLogo, by
    /// SetGamePlayTipe and by UpdateRushRank.
    /// </summary>
    private MatchResultsData LastMatchResults;
    /// <summary>
    /// Avatar sprites keyed by the hash code of the avatar URL. The map is cleared at the start of
    /// each reward animation, then filled by UpdateRankItems and by the sprite cache callbacks.
    /// </summary>
    private Dictionary<int, Sprite> avatarsDictionary = new Dictionary<int, Sprite>();
    private bool won = false;
    /// <summary>
    /// Handle of the running reward coroutine. Null means the sequence is over, which unlocks the
    /// back key and removes the delay in UpdateRushRank.
    /// </summary>
    private Coroutine RewardAnimationRef;
    /// <summary>
    /// Looked up once on the first show and reused afterwards, including by InvokeHideEnd and the
    /// play-again button.
    /// </summary>
    private UIHeader uiHeader;
    #endregion

    #region Methods
    /// <summary>
    /// Reveals each reward step with timed waits, so the whole sequence runs across many frames.
    /// The last step re-enables the buttons and clears RewardAnimationRef.
    /// </summary>
    private IEnumerator RewardAnimation()
    {
        UIManager.Instance.Hide<UIFooter>();

        avatarsDictionary.Clear();
        // The texts are filled while their containers are still hidden, so they are already
        // correct when each step shows them.
        XpText.text = "+" + LastMatchResults.XpEarned + "xp";
        GoldText.text = "+" + StringUtils.FormatGroupSeparator(LastMatchResults.Winnings);

		// Everything starts hidden so each part appears only when its step is reached.
		BtBack.SetActive(false);
        BtPlayAgain.SetActive(false);
		TierLogoObj.SetActive(false);
        TierModeObj.SetActive(false);
        ChatButton.gameObject.SetActive(false);

		XpReward.SetActive(false);
		BoxReward.SetActive(false);
		BoxFull.SetActive(false);
		GoldReward.SetActive(false);
		YouWin.SetActive(false);

		// The box icon and label are chosen from the box config's category. A category not listed
		// here leaves the previous sprite and text in place.
		if (LastMatchResults.BoxEarned > 0)
		{
			TimedBoxConfig tbConfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig(LastMatchResults.BoxEarned);
			switch (tbConfig.Category)
			{
				case BoxCategory.tutorial:
					BoxIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedCommon");
					BoxText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_tutorial");
					break;
				case BoxCategory.timedCommon:
					BoxIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedCommon");
					BoxText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_timedcommon");
					break;
				case BoxCategory.timedPremium:
					BoxIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedPremium");
					BoxText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_timedpremium");
					break;
				case BoxCategory.timedVip:
					BoxIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedVip");
					BoxText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_timedvip");
					break;
			}
		}

        // All rows are faded out first. Rows beyond the number of players are never faded back in,
        // so they stay invisible.
        for (int i = 0; i < OthersRanks.Length; i++)
        {
            OthersRanks[i].GetComponent<CanvasGroup>().alpha = 0;
        }

		//In case the use wins the game
		if (LastMatchResults.WonGame)
		{
			// The banner text depends on the finishing place. A won game with any other rank keeps
			// whatever text the label already had.
			if (LastMatchResults.PlayerRank == 1)
			{
				WinText.text = LocalizationManager.Instance.GetLocaleString("ingame_you_win");
			}
			else if (LastMatchResults.PlayerRank == 2)
			{
				WinText.text = LocalizationManager.Instance.GetLocaleString("ingame_you_win_2");
			}
			else if (LastMatchResults.PlayerRank == 3)
			{
				WinText.text = LocalizationManager.Instance.GetLocaleString("ingame_you_win_3");
			}
			YouWin.SetActive(true);
			// The banner stays alone on screen for 0.8 seconds before the rows appear.
			yield return new WaitForSeconds(0.8f);
		}
		else
		{
			YouWin.SetActive(false);
		}

		TierLogoObj.SetActive(true);
        TierModeObj.SetActive(true);

        // The rows are filled while still transparent, so they show real names and avatars when
        // revealed.
        UpdateRankItems();

        //Show Rank Items
        for (int i = 0; i < OthersRanks.Length; i++)
        {
            // Reveals stop at ranked plus departed players. For example, 3 ranked and 1 left
            // reveal rows 0 to 3, one every 0.15 seconds.
            if (i >= (GameManager.Instance.LastMatchResults.Ranks.Count + GameManager.Instance.PlayerThatHaveLeft.Count))
            {
                break;
            }

            UIRewardInfo rewInfo = OthersRanks[i];
            rewInfo.GetComponent<CanvasGroup>().alpha = 1;
            rewInfo.PlayAnim();

            GameAudioManager.Instance.PlaySound("menu_rew_players", false);

            yield return new WaitForSeconds(0.15f);
        }

		//Display Gold if it has
		if (LastMatchResults.Winnings > 0)
		{
			// The total is read before the currency is added, so the feedback counts from the old
			// balance. For example, 1000 plus 250 counts up to 1250.
			int startTotal = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
			int amount = LastMatchResults.Winnings;
            PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);
			GoldReward.SetActive(true);

			UIManager.Instance.Show<UICurrencyFeedback>().
				AddCurrency(startTotal, amount, UICurrency.CurrencyTypes.Soft, GoldReward.transform.position, false);
			
            //Don't care when show currency feedback
			GameAudioManager.Instance.PlaySound("collect_coins", false);
			yield return new WaitForSeconds(1.5f);
		}

		// Runs whether or not gold was shown, so the gold panel is always hidden before the XP
		// step.
		GoldReward.SetActive(false);
		
		//Display XP if it has
		if (LastMatchResults.XpEarned > 0)
		{
			XpReward.SetActive(true);
			GameAudioManager.Instance.PlaySound("menu_rew_xp", false);
            yield return new WaitForSeconds(1.5f);
		}

        if (LastMatchResults.IsLevellingUp)
        {
            // The loop runs while levels remain or a popup is still open. On each frame with no
            // popup active, it shows the next level's popup. For example, going from level 4 to 6
            // shows popup 5, waits for it to close, shows popup 6, and exits once that one closes.
            int levelValue = LastMatchResults.PrevLevel;

            //trigger level up promotion if needed
            GolfPromotions.Instance.TriggerLevelUpPromotionEvents();

            while (levelValue < LastMatchResults.NewLevel || UIManager.Instance.IsActiveInScene<UILevelUpPopup>())
            {
                if (!UIManager.Instance.IsActiveInScene<UILevelUpPopup>())
                {
                    UILevelUpPopup popUp = UIManager.Instance.Show<UILevelUpPopup>();

                    popUp.SetupReward(levelValue + 1);
                    levelValue++;
                    GameAudioManager.Instance.PlaySound("level_up", false);
                }

                yield return null;
            }
        }

        //Display Box if it has
        if (LastMatchResults.BoxEarned > 0)
        {
			BoxReward.SetActive(true);

			BoxAnim.Play("UIReward@BoxReward");
            GameAudioManager.Instance.PlaySound("menu_rew_chest_arr", false);
			yield return new WaitForSeconds(1f);

            // The height-to-width ratio picks the exit animation: ratios inside this band play the
            // 43 variant, all others play the default.
            float ratio = (float)Screen.height / (float)Screen.width;
            if (ratio <= 1.3833333333333333 && ratio >= 1.2833333333333332)
            {
                BoxAnim.Play("UIReward@BoxRewardGoAway43");
            }
            else
            {
                BoxAnim.Play("UIReward@BoxRewardGoAway");
            }

			yield return new WaitForSeconds(0.5f);
		}
		else if (LastMatchResults.BoxEarned < -1)
		{
			// A BoxEarned value below -1 shows the slots-full notice instead of a box.
			BoxFullText.text = LocalizationManager.Instance.GetLocaleString("bags_slots_full");

			BoxFull.SetActive(true);
			yield return new WaitForSeconds(1.5f);
		}

        // Called after the box step, whether or not a box was earned.
        TimedBoxTutorial.OnRewardBoxReceived();

        // Waits one extra frame before the buttons come back.
        yield return null;

		BtBack.SetActive(true);
        // Play again is offered only when the downloaded bundles have not changed.
        BtPlayAgain.SetActive(!EnvAndHolesDownloadsManager.AreBundlesChanged());
        ChatButton.gameObject.SetActive(true);

        // Clearing the handle unlocks OnBackButton and makes UpdateRushRank refresh without delay.
        RewardAnimationRef = null;
    }

    /// <summary>
    /// Sprite cache success callback. It stores the sprite under the URL's hash, then finds the row
    /// whose player's avatar URL hashes to the same value. Ranked players are searched first (row
    /// i), then players who left (row othersCount + j), and only the first match is updated.
    /// </summary>
    private void OnAvatarReceived(Sprite avatar, string url)
    {
        int idUrl = url.GetHashCode();
        if (avatarsDictionary.ContainsKey(idUrl))
            avatarsDictionary[idUrl] = avatar;
        else
            avatarsDictionary.Add(idUrl, avatar);

        int othersCount = LastMatchResults.Ranks.Count;

        for (int i = 0; i < othersCount; i++)
        {
            PlayerInRankData pRank = LastMatchResults.Ranks[i];
            string avatarUrl = UserAvatar.GetAvatarUrl(pRank.PlayerLongUserId, UserAvatar.SizeTier.Small);
            if (avatarUrl.GetHashCode() == idUrl)
            {
                UIRewardInfo rewInfo = OthersRanks[i];
                rewInfo.UpdateSprite(avatarsDictionary[idUrl]);
                return;
            }
        }

        for (int j = 0; j < GameManager.Instance.PlayerThatHaveLeft.Count; j++)
        {
            PlayerLeftInfo pRank = GameManager.Instance.PlayerThatHaveLeft[j];
            string avatarUrl = UserAvatar.GetAvatarUrl(pRank.longUserId, UserAvatar.SizeTier.Small);
            if (avatarUrl.GetHashCode() == idUrl)
            {
                UIRewardInfo rewInfo = OthersRanks[j + othersCount];
                rewInfo.UpdateSprite(avatarsDictionary[idUrl]);
                return;
            }
        }
    }

    /// <summary>
    /// Failure callback. It stores the default avatar under the URL hash, so the map always holds a
    /// sprite for that URL. Rows keep the sprite they were given in UpdateRankItems.
    /// </summary>
    private void OnAvatarFailedReceived(string requestedUrl)
    {
        if (avatarsDictionary.ContainsKey(requestedUrl.GetHashCode()))
            avatarsDictionary[requestedUrl.GetHashCode()] = PlayerData.Instance.DefaultAvatarSprite;
        else
            avatarsDictionary.Add(requestedUrl.GetHashCode(), PlayerData.Instance.DefaultAvatarSprite);
    }

    /// <summary>
    /// Invoked when the show animation start
    /// </summary>
    protected override void InvokeShowStart()
    {
        // Runs on every show: it refreshes results, header and logos, starts the reveal coroutine
        // and adds event handlers.
        base.InvokeShowStart();

		OnGetUserInfo.SendPlayerInfoRequest();

		UIManager.Instance.Show<UIHeader>();

        // won becomes true only when the player finished first.
        LastMatchResults = GameManager.Instance.LastMatchResults;
        if (LastMatchResults != null)
        {
            won = LastMatchResults.PlayerRank == 1;
        }
        BtPlayAgainText.text = LocalizationManager.Instance.GetLocaleString("reward_play_again");
        TfChat.text = LocalizationManager.Instance.GetLocaleString("menu_chat");

        if (uiHeader == null)
            uiHeader = UIManager.Instance.Get<UIHeader>();

        uiHeader.SetupLayout(UIHeader.Layout.ShowPageName);

        // The header title follows the currently selected mode, while SetGamePlayTipe uses the
        // mode stored in the results.
        GameManager.GameplayTypes type = GameManager.Instance.SelectedGameplayType;
        switch (type)
        {
			case GameManager.GameplayTypes.standard:
				uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_standard"));
				break;
			case GameManager.GameplayTypes.rush:
				uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_rush"));
				break;
        }

        uiHeader.EnableCurrencyButtons(false);

        SetTierLogo();
        SetGamePlayTipe();

        // The handle is kept so that the back key and rush rank updates know whether the sequence
        // is still running.
        RewardAnimationRef = StartCoroutine(RewardAnimation());
        
        // These subscriptions are undone in InvokeHideEnd. A show without a matching hide would
        // add the handlers twice.
        for (int i = 0; i < OthersRanks.Length; i++)
        {
            OthersRanks[i].OnStopWatchClick += OnRankStopwatchClicked;
        }

        Manager<ChatManager>.Instance.OnGameChatMessageReceived += OnChatMessageReceived;

        chatPanel.Init(this);

        foreach (var rankInfo in OthersRanks)
        {
            rankInfo.ClearChat();
        }

        // Places 1 to 3 report a win, passing the new level when levelling up and the current
        // level otherwise.
        bool isFirstPlace = (LastMatchResults.PlayerRank >= 1 && LastMatchResults.PlayerRank <= 3);
        if (isFirstPlace)
        {
            FacebookInviteLogin.Instance.OnMatchWon(GameManager.Instance.LastMatchResults.IsLevellingUp ? GameManager.Instance.LastMatchResults.NewLevel : PlayerData.Instance.ActivityDetails.Level);
        }

        FriendsManager.Instance.Challenges.OnStartMatchAborted += OnStartMatchAborted;
    }

    /// <summary>
    /// Removes every handler that InvokeShowStart added and re-enables the header currency buttons
    /// that show disabled.
    /// </summary>
    protected override void InvokeHideEnd()
    {
        for (int i = 0; i < OthersRanks.Length; i++)
        {
            OthersRanks[i].OnStopWatchClick -= OnRankStopwatchClicked;
        }

        Manager<ChatManager>.Instance.OnGameChatMessageReceived -= OnChatMessageReceived;
        
        uiHeader.EnableCurrencyButtons(true);

        FriendsManager.Instance.Challenges.OnStartMatchAborted -= OnStartMatchAborted;
        
        base.InvokeHideEnd();
    }

    private void SetTierLogo()
    {
        // Uses the packaged downloaded logo when the tier names a package, and otherwise the
        // internal sprite database. SetNativeSize then resizes the image to the new sprite.
        LastMatchResults = GameManager.Instance.LastMatchResults;
        if (LastMatchResults != null)
        {
            TierConfig tierCfg = LastMatchResults.TierCfg;

            if (tierCfg.PackageName != string.Empty)
            {
                TierLogo.sprite = TierImagesDownloadsManager.Get().GetLogoSprite(tierCfg.PackageName);
            }
            else
            {
                TierLogo.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(tierCfg.InternalTierLogoSpriteName);
            }

			TierLogo.SetNativeSize();
        }
    }

    private void SetGamePlayTipe()
    {
        // Exactly one mode icon is turned on for rush or standard results. Any other mode leaves
        // the icons and text as they were.
        LastMatchResults = GameManager.Instance.LastMatchResults;
        if (LastMatchResults != null)
        {
            if (LastMatchResults.GamePlayType == GameManager.GameplayTypes.rush)
            {
                RushModeIcon.gameObject.SetActive(true);
                StandardModeIcon.gameObject.SetActive(false);
                GamePlayModeText.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_rush");
            }
            if (LastMatchResults.GamePlayType == GameManager.GameplayTypes.standard)
            {
                RushModeIcon.gameObject.SetActive(false);
                StandardModeIcon.gameObject.SetActive(true);
                GamePlayModeText.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_standard");
            }
        }
    }

    public void Signal_OnBtExitRelease()
    {
        GameManager.Instance.QuitGame(false, true);
    }

    public override void OnBackButton()
    {
        // The back key is ignored while the reward sequence is running or while UI input is
        // disabled.
        if (RewardAnimationRef == null && UIManager.InputsEnabled)
        {
            Signal_OnBtExitRelease();
        }
    }

    public void Signal_OnBtPlayAgainClick()
    {
        // If the player cannot afford the tier fee, the header opens the soft-currency shop.
        // Otherwise the match is left at once, the queue request is sent for the selected tier,
        // and matchmaking is shown.
        if (!PlayerData.Instance.CurrenciesData.CanAfford(CostData.CurrencyTypes.SoftCurrency, LastMatchResults.TierCfg.GetFee()))
        {
            uiHeader.GoToShopSection(CostData.CurrencyTypes.SoftCurrency.ToString());
        }
        else
        {
            GameManager.Instance.QuitGameInstantly(true);
            OnEnterGameQueue.Send(GameManager.Instance.CurrentSelectedTierId);
            UIManager.Instance.Show<UIMatchmaking>();
        }
    }
    #endregion

	/// <summary>
	/// The button index is not used; any footer button quits the game.
	/// </summary>
	public void OnFooterButtonClicked(int buttonIndex)
    {
        GameManager.Instance.QuitGame(false, true);
	}


    #region IChatPage

    public void OnChatPanelClosed()
    {
        ChatButton.OnChatHideClick();
    }
    public void SendChat(ChatManager.ChatIDs messageId, ChatManager.ChatCategories messageCategory)
    {
        // Logs the request, then forwards it to the chat manager unchanged.
        Manager<ChatManager>.Instance.Log("SendChat messageId: " + messageId + " messageCategory: " + messageCategory);
        Manager<ChatManager>.Instance.SendGameChat(messageId, messageCategory);
    }
    public ChatManager.ChatCategories GetDefaultChatCategory()
    {
        // Rush maps to the online reward category; every other mode maps to the stroke-play
        // category.
        return GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush ? ChatManager.ChatCategories.OnlineGameReward : ChatManager.ChatCategories.StrokePlayReward;
    }
    /// <summary>
    /// A message carrying a user id that matches no ranked player is dropped. A message with an
    /// empty id skips that check. Rows are then matched by PlayerID against the message's indexId.
    /// </summary>
    private void OnChatMessageReceived(ChatManager.ChatMessageInfo messageInfo)
    {
        Manager<ChatManager>.Instance.Log("OnChatMessageReceived: playerId: " + messageInfo.userId + " messageId: " + messageInfo.messageId + " messageCategory: " + messageInfo.messageCategory);
        if (!string.IsNullOrEmpty(messageInfo.userId))
        {
            if (!LastMatchResults.Ranks.Exists(o => o.PlayerLongUserId == messageInfo.userId))
            {
                Manager<ChatManager>.Instance.Log("OnChatMessageReceived: PLAYER NOT FOUND: " + messageInfo.userId);
                return;
            }
        }

        for (int i = 0; i < LastMatchResults.Ranks.Count; i++)
        {
            var rank = LastMatchResults.Ranks[i];
            if (rank.Player == null)
                continue;
            if (rank.PlayerID != messageInfo.indexId)
                continue;

            // In rush mode, players whose time is zero or below get no chat bubble.
            if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush 
                && rank.time <= 0)
                continue;

            // The index is bounds-checked because there can be more ranked players than row
            // widgets.
            if (i >= 0 && i < OthersRanks.Length)
                OthersRanks[i].SetChatMessage(messageInfo.messageId);
        }
    }

    /// <summary>
    /// While the page is open, chat received during play is handled the same way.
    /// </summary>
    public void OnChatMessageReceivedPlaying(ChatManager.ChatMessageInfo messageInfo)
    {
        OnChatMessageReceived(messageInfo);
    }
    #endregion
    /// <summary>
    /// After an aborted match start, play again is shown only to the host.
    /// </summary>
    private void OnStartMatchAborted(bool isHost)
    {
        BtPlayAgain.SetActive(isHost);
    }

    /// <summary>
    /// Toggles points on every row whose current score equals the clicked score, so rows with that
    /// score toggle together.
    /// </summary>
    private void OnRankStopwatchClicked(int stopwatchScore)
    {
        for (int i = 0; i < OthersRanks.Length; i++)
        {
            if (OthersRanks[i] == null)
                continue;
            if (OthersRanks[i].CurrentScore == stopwatchScore)
            {
                OthersRanks[i].TogglePoints();
            }
        }
    }

    /// <summary>
    /// Refreshes the results. If the reveal is still running, the row update waits 1 second;
    /// otherwise it runs immediately.
    /// </summary>
    public void UpdateRushRank()
    {
        LastMatchResults = GameManager.Instance.LastMatchResults;

        if (RewardAnimationRef == null)
        {
            StartCoroutine(UpdateRushRankAnimation(0));
        }
        else
        {
            StartCoroutine(UpdateRushRankAnimation(1f));
        }
    }

    IEnumerator UpdateRushRankAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);
        UpdateRankItems();
    }

    /// <summary>
    /// Fills rows for ranked players, then for players who left, and numbers stopwatches on tied
    /// scores by comparing each row with the one before it. For example, scores 10, 10, 10, 8 give
    /// row 0 stopwatch 1, row 1 stopwatch 2, row 2 stopwatch 3, and row 3 none.
    /// </summary>
    void UpdateRankItems()
    {
        int prevScore = LastMatchResults.Ranks[0].score;

        int topScoresCount = 0;
        int othersCount = LastMatchResults.Ranks.Count;

        for (int i = 0; i < othersCount; i++)
        {
            PlayerInRankData pRank = LastMatchResults.Ranks[i];
            UIRewardInfo rewInfo = OthersRanks[i];

            string category = SpriteCacheManager.TEMPORARY_CATEGORY;
			string avatarUrl = string.Empty;
            // Guest names or an empty user id get the default avatar in the permanent cache
            // category. Everyone else gets the small avatar in the temporary category.
            if (pRank.Player.PlayerDisplayName.StartsWith("Guest_") || string.IsNullOrEmpty(pRank.PlayerLongUserId))
            {
                avatarUrl = UserAvatar.GetDefaultAvatarUrl();
                category = SpriteCacheManager.PERMANENT_CATEGORY;
            }
			else
			{
				avatarUrl = UserAvatar.GetAvatarUrl(pRank.PlayerLongUserId, UserAvatar.SizeTier.Small);
			}

            Sprite avatarSprite = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, category,
                                                                        OnAvatarReceived, OnAvatarFailedReceived);
            // On a cache miss the default sprite is shown until OnAvatarReceived supplies the real
            // one.
            if (!avatarSprite)
                avatarSprite = PlayerData.Instance.DefaultAvatarSprite;

            // The first sprite stored for a URL is kept here; only the cache callbacks overwrite
            // it.
            if (!avatarsDictionary.ContainsKey(avatarUrl.GetHashCode()))
                avatarsDictionary.Add(avatarUrl.GetHashCode(), avatarSprite);

            string playerName = pRank.PlayerNickName;
			// The local player's row shows the profile display name and is flagged as the player.
			if (pRank.Player == GameManager.Instance.ThePlayer)
			{
				rewInfo.Setup(1 + i,
							  PlayerData.Instance.CoreDetails.DisplayName,
							  pRank,
							  avatarSprite, true, false);
			}
			else
			{
				rewInfo.Setup(1 + i, playerName, pRank, avatarSprite, false, false);
			}

            if (i > 0)
            {
                int nextScore = pRank.score;

                if (nextScore != prevScore)
                {
                    topScoresCount = 0;
                    prevScore = nextScore;
                }
                else
                {
                    // On the first tie in a run, the previous row is numbered 1 before the counter
                    // is advanced for the current row.
                    if (topScoresCount == 0)
                    {
                        UIRewardInfo tempInfo = OthersRanks[i - 1];
                        tempInfo.SetStopwatch(1);
                        topScoresCount++;
                    }

                    topScoresCount++;
                    rewInfo.SetStopwatch(topScoresCount);
                }
            }
        }

        List<PlayerLeftInfo> pLeftList = GameManager.Instance.PlayerThatHaveLeft;

        // Departed players are placed only while rows remain. Their index is clamped to the last
        // row, so with 4 rows, 3 ranked and 2 left, both departed players go to row 3 and the
        // later one wins.
        if (othersCount < OthersRanks.Length && pLeftList.Count > 0)
        {
            for (int j = 0; j < pLeftList.Count; j++)
            {
                PlayerLeftInfo pRank = pLeftList[j];
                int rewInfoIndex = Mathf.Min(j + othersCount, OthersRanks.Length - 1);
                
                string category = SpriteCacheManager.TEMPORARY_CATEGORY;
                string avatarUrl = string.Empty;
                if (pRank.displayName.StartsWith("Guest_"))
                {
                    avatarUrl = UserAvatar.GetDefaultAvatarUrl();
                    category = SpriteCacheManager.PERMANENT_CATEGORY;
                }
                else
                {
                    avatarUrl = UserAvatar.GetAvatarUrl(pRank.longUserId, UserAvatar.SizeTier.Small);
                }

                Sprite avatarSprite = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, category,
                                                                            OnAvatarReceived, OnAvatarFailedReceived);
                if (!avatarSprite)
                    avatarSprite = PlayerData.Instance.DefaultAvatarSprite;

                if (!avatarsDictionary.ContainsKey(avatarUrl.GetHashCode()))
                    avatarsDictionary.Add(avatarUrl.GetHashCode(), avatarSprite);

                UIRewardInfo rewInfo = OthersRanks[rewInfoIndex];
                // Passes no rank data and sets the departed flag for these rows.
                rewInfo.Setup(rewInfoIndex + 1,
                              pRank.displayName,
							  null, 
							  avatarSprite, false, true);
				rewInfo.UpdateSprite(avatarSprite);
            }
        }
    }
}
