/*
 * Matchmaking popup that takes the player from tier selection into a match or back out again. On
 * show it sets up the header, the mode texts and the tier logo. It then branches on whether a
 * friend challenge room exists. With a room, it waits up to 20 s for friends. Without one, it
 * fills one player slot per frame and waits for OnPlayersReceived. When players arrive, that
 * method fetches avatars into a cache keyed by the hash of each avatar URL.
 * WaitingForMatchmakingCoroutine then charges the tier fee and fills the remaining slots. A 20 s
 * timeout, the back button and OnMatchmakingCancel all lead the player back out to either the main
 * page or the tiers page.
 */
using System.Collections;
using System.Collections.Generic;
using GolfNotification;
using golf;
using UnityEngine;
using UnityEngine.UI;
using TorroLor.MUGOlf;

public class UIMatchmaking : UIPopup
{
    [Header("Labels")]
    [SerializeField] private Text TierTitleText;
    [SerializeField] private Text GamePlayModeText;
    [SerializeField] private Text FindingMatchText;
    [SerializeField] private Text PlayerJoinedNumberText;

    [Header("Images")]
    [SerializeField] private Image TierLogo;
    [SerializeField] private Image RushModeIcon;
    [SerializeField] private Image StandardModeIcon;

    [Header("GObjects")]
    [SerializeField] private GameObject BackButton;
    [SerializeField] private Transform FeeDestination;

    [Header("New Implementation")]
    [SerializeField] private GameObject PlayersRoot;
    [SerializeField] private GameObject ChallengeRoot;
    [SerializeField] private UIMatchmakingInfo[] PlayersInfo;
    [SerializeField] private Text tfModeDescription;
    [SerializeField] private Image modeIcon;
    [SerializeField] private Sprite RushSprite;
    [SerializeField] private Sprite ClassicSprite;

    #region Unity Requesites

    /// <summary>
    /// Read from PlayerPrefs on show. OnMatchmakingCancel uses it to send a player who leaves
    /// during the first bot-match tutorial to the main page, and it records that this has happened.
    /// </summary>
    private bool firstTimeTutorial;
    /// <summary>
    /// Handle for the 20 s no-opponent timeout, so that receiving players or pressing back can stop
    /// it.
    /// </summary>
    private Coroutine waitTooMuch = null;
    private TierConfig tierConfig = null;
    private UIHeader uiHeader = null;
    /// <summary>
    /// Stays null until OnPlayersReceived runs. WaitingForMatchmakingCoroutine polls it every
    /// frame.
    /// </summary>
    private List<golf_player> receivedPlayers = null;

    /// <summary>
    /// A negative value means the exit delay cap has not been read from config yet.
    /// </summary>
    private float maxWaitExitTime = -1f;

    /// <summary>
    /// Avatar sprites keyed by the string hash of the avatar URL. OnPlayersReceived seeds it with
    /// whatever the cache returns right away, and the two callbacks overwrite entries later.
    /// </summary>
    private Dictionary<int, Sprite> avatarsDictionary = new Dictionary<int, Sprite>();
    #endregion

    #region Unity Functions
    protected override void Awake()
    {
        base.Awake();

        BaseOffset = OffsetType.Panel;
    }

    protected override void InvokeShowStart() {
        base.InvokeShowStart();

        firstTimeTutorial = PlayerPrefs.GetInt("firstTimeTutorial") == 1;

        // The header is fetched again if there is no reference or it is inactive, and its currency
        // buttons stay disabled until InvokeHideEnd.
        if ((uiHeader == null || !uiHeader.gameObject.activeInHierarchy)){
            uiHeader = UIManager.Instance.Show<UIHeader>();
        }
        uiHeader.EnableCurrencyButtons(false);

        UIManager.Instance.Hide<UIFeedbackButtonsPopup>();
        NotificationsManager.Instance.RemoveNotificationsOfType(NotificationType.FriendOnline);
        NotificationsManager.Instance.RemoveNotificationsOfType(NotificationType.FriendChallange);

        if (GolfRateIt.Instance != null)
        {
            GolfRateIt.Instance.OnNewGameStarted();
        }

        FeeDestination.gameObject.SetActive(false);

        if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush)
        {
            RushModeIcon.gameObject.SetActive(true);
            StandardModeIcon.gameObject.SetActive(false);
            GamePlayModeText.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_rush");
            uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_rush"));
            modeIcon.sprite = RushSprite;
            tfModeDescription.text = LocalizationManager.Instance.GetLocaleString("tier_info_rush_description");
        }
        if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.standard)
        {
            RushModeIcon.gameObject.SetActive(false);
            StandardModeIcon.gameObject.SetActive(true);
            GamePlayModeText.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_standard");
            uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_standard"));
            modeIcon.sprite = ClassicSprite;
            tfModeDescription.text = LocalizationManager.Instance.GetLocaleString("tier_info_standard_description");
        }

        Manager<ChatManager>.Instance.OnMatchCreation();

        int tierId = GameManager.Instance.CurrentSelectedTierId;
        tierConfig = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[tierId];
        TierLogo.gameObject.SetActive(true);

        // An empty PackageName means the logo comes from the local sprite database. Otherwise the
        // downloaded logo is used, and the image is hidden if that sprite is not available.
        if (tierConfig.PackageName != string.Empty) {
            TierLogo.sprite = TierImagesDownloadsManager.Get().GetLogoSprite(tierConfig.PackageName);
            TierLogo.gameObject.SetActive(TierLogo.sprite != null);
        } else {
            TierLogo.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(tierConfig.InternalTierLogoSpriteName);
        }

        TierLogo.SetNativeSize();
        TierTitleText.text = LocalizationManager.Instance.GetLocaleString(tierConfig.DisplayName + "_title");

        // Clearing the received players makes the slot-filling coroutine wait for the fresh list
        // of this search.
        receivedPlayers = null;
        BackButton.SetActive(true);

        // With a friend challenge room there is no back button and no player slots, only the 20 s
        // friend wait.
        if (FriendsManager.Instance.Challenges.HasRoom) {
            FindingMatchText.text = LocalizationManager.Instance.GetLocaleString("matchmaking_find_friends");

            PlayerJoinedNumberText.gameObject.SetActive(false);
            BackButton.SetActive(false);

            PlayersRoot.SetActive(false);
            ChallengeRoot.SetActive(true);

            StartCoroutine(WaitingFriendsRoutine());
        } else {
            PlayersRoot.SetActive(true);
            ChallengeRoot.SetActive(false);

            for (int i = 0; i < PlayersInfo.Length; i++) {
                PlayersInfo[i].gameObject.SetActive(false);
            }

            // Slot 0 always holds the local player. The other slots show the "searching" text
            // until opponents arrive.
            PlayersInfo[0].Setup(0, PlayerData.Instance.CoreDetails.DisplayName, true, PlayerData.Instance.CoreDetails.Id, true);
            PlayersInfo[0].UpdateSprite(PlayerData.Instance.AvatarSprite);

            for (int i = 1; i < PlayersInfo.Length; i++) {
                PlayersInfo[i].Setup(i, LocalizationManager.Instance.GetLocaleString("matchmaking_searching"), false, null, false);
            }

            StartCoroutine(WaitingForMatchmakingCoroutine());

            waitTooMuch = StartCoroutine(WaitTooMuchRoutine());
        }
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();

        if (uiHeader != null) {
            uiHeader.EnableCurrencyButtons(true);
        }        

        // The header is hidden when the room page is active at the moment this popup finishes
        // hiding.
        if (UIManager.Instance.IsActiveInScene<UIRoomPage>()) {
            UIManager.Instance.Hide<UIHeader>();
        }
    }
    #endregion

    #region UI Methods
    public void OnMatchmakingCancel(bool isDelayed = false)
    {
        GolfAnalytics.Instance.OnMatchMakingQuit();
        if (isDelayed) {
            GameManager.Instance.LeaveMatch();
        } else {
            GameManager.Instance.LeaveMatchDelayed();
        }
        
        UIManager.Instance.Hide<UIMatchmaking>();

        bool isMatchWithBotFirstGameplay = TutorialManager.Instance.IsInState(typeof(MatchWithBotFirstGameplay));

        if (isMatchWithBotFirstGameplay && firstTimeTutorial)
        {
            firstTimeTutorial = false;
            PlayerPrefs.SetInt("firstTimeTutorial",1);
            UIManager.Instance.Show<UIMain>();
        }
        else
        {
            // With no active page left, the player goes to the main page. Otherwise the tiers page
            // opens on the tier just used.
            if (UIManager.Instance.GetSystem<UIPage>().GetAllActiveObjects().Count == 0)
            {
                UIManager.Instance.Show<UIMain>();
            }
            else
            {
                UITiersPage.ForceToTierId = tierConfig.ID;
                UIManager.Instance.Show<UITiersPage>();
            }
        }
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Stops the timeout first, so it cannot fire while the back delay is running. The action only
    /// happens while the back button is visible, and the button is hidden right away, so repeated
    /// presses do nothing.
    /// </summary>
    public override void OnBackButton() {
        if (waitTooMuch != null)
            StopCoroutine(waitTooMuch);

        if (BackButton.activeSelf) {
            if (maxWaitExitTime < 0) {
                maxWaitExitTime = ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("maxExitTierTime", .5f);
            }

            // The delay is the RTT times 0.001, capped by config. For example, an RTT of 200 gives
            // 0.2 s, while 900 with the default cap of 0.5 gives 0.5 s.
            float delayBackOperation = Mathf.Min(GolfNetworkManager.Instance.GetRawRTT() * 0.001f, maxWaitExitTime);

            BackButton.gameObject.SetActive(false);
            OnLeaveGameQueue.Send();
            StartCoroutine(Signal_OnBackReleaseDelayed(delayBackOperation));
        }
    }

    private IEnumerator Signal_OnBackReleaseDelayed(float delay) {
        yield return new WaitForSeconds(delay);

        // If the game started during the delay, the cancel is skipped so that a running match is
        // not left.
        bool alreadyEnteredInGame = GameManager.Instance.IsStartedPlaying;
        if (!alreadyEnteredInGame)
            OnMatchmakingCancel(true);
    }

    public void OnPlayersReceived(List<golf_player> players) {
        if (waitTooMuch != null)
            StopCoroutine(waitTooMuch);

        // Shuffles the list, passing the last player's id (cast to int) as the argument, before
        // the list is stored for the slots.
        players.Shuffle((int)players[players.Count - 1].id);

        receivedPlayers = players;

        for (int i = 0; i < players.Count; i++) {
            golf_player player = players[i];
            // The local player is skipped; only opponents need avatars fetched.
            if (player.user_id != PlayerData.Instance.CoreDetails.Id) {
                
                string spriteCacheUrlCategory = SpriteCacheManager.TEMPORARY_CATEGORY;

                string avatarUrl = string.Empty;
                // Guests and players without an id get the shared default avatar, cached in the
                // permanent category. Real users' avatars use the temporary category.
                if (string.IsNullOrEmpty(player.user_id) || player.user_id.StartsWith("Guest_"))
                {
                    avatarUrl = UserAvatar.GetDefaultAvatarUrl();
                    spriteCacheUrlCategory = SpriteCacheManager.PERMANENT_CATEGORY;
                }
                else
                {
                    avatarUrl = UserAvatar.GetAvatarUrl(player.user_id, UserAvatar.SizeTier.Small);
                }

                Sprite newSprite = SpriteCacheManager.Instance.GetSpriteFromCache(
                    avatarUrl,
                    spriteCacheUrlCategory,
                    OnAvatarReceived,
                    OnAvatarFailedReceived);
                // If the cache has nothing yet, the default sprite is stored for now;
                // OnAvatarReceived replaces it when the download finishes.
                if (!newSprite) newSprite = PlayerData.Instance.DefaultAvatarSprite;

                // The first entry for a URL is kept, so duplicate opponents sharing an avatar add
                // only one key.
                if (!avatarsDictionary.ContainsKey(avatarUrl.GetHashCode()))
                {
                    avatarsDictionary.Add(avatarUrl.GetHashCode(), newSprite);
                }
            }
        }
    }
    private IEnumerator WaitTooMuchRoutine() {
        float maxWaitTime = 20f;
        yield return new WaitForSeconds(maxWaitTime);
        // After 20 s with no players, an error message is shown and the same path as a cancel is
        // taken.
        UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("feedback_no_opponents_available"), false);
        UIManager.Instance.Show<UIFeedbackMessage>();

        GolfAnalytics.Instance.OnMatchMakingTimeOut();
        OnMatchmakingCancel(false);
    }

    private IEnumerator WaitingFriendsRoutine() {
        yield return new WaitForSeconds(20f);
        // After 20 s: with no room left the player goes to the main page. With a READY room only
        // this popup closes. Otherwise the room page opens.
        if (!FriendsManager.Instance.Challenges.HasRoom) {
            UIManager.Instance.Show<UIMain>();
            UIManager.Instance.Hide<UIMatchmaking>();
        }
        else {
            if (FriendsManager.Instance.Challenges.GetCurrentMatchStatus() == room_status_changed.status_enum.READY)
                UIManager.Instance.Hide<UIMatchmaking>();
            else {
                UIManager.Instance.Show<UIRoomPage>();
                UIManager.Instance.Hide<UIMatchmaking>();
            }
        }
    }

    private IEnumerator WaitingForMatchmakingCoroutine()
    {
        // Activates and animates one slot per frame, giving a staggered entry.
        for (int i = 0; i < PlayersInfo.Length; i++)
        {
            PlayersInfo[i].gameObject.SetActive(true);
            PlayersInfo[i].PlayEnterAnim();
            yield return null;
        }

        while (receivedPlayers == null) {
            yield return null;
        }

        // Once players are known, leaving is no longer offered and the tier fee is spent.
        BackButton.SetActive(false);
        int feeAmount = tierConfig.GetFee();
        PlayerData.Instance.CurrenciesData.SpendSoftCurrency(feeAmount);

        // for uiInfoIdx 0 is the actual player it's already rendered, thats way we start in 1
        int uiInfoIdx = 1;
        for (int i = 0; i < receivedPlayers.Count; i++)
        {
            golf_player playerData = receivedPlayers[i];
            if (playerData == null)
                continue;

            if (playerData.user_id == PlayerData.Instance.CoreDetails.Id)
                continue;

            // Opponent slots are filled in list order, skipping null entries and the local player.
            // This assumes there are no more opponents than PlayersInfo.Length - 1.
            UIMatchmakingInfo uiPlayer = PlayersInfo[uiInfoIdx];
            if (uiPlayer == null)
                continue;

            uiPlayer.Setup(uiInfoIdx, CoreUserDetails.BuildDisplayName( playerData.display_name), true, playerData.user_id, false );

            if (!GameAudioManager.Instance.IsPlayingSound("opponent_counter")) {
                GameAudioManager.Instance.PlaySound("opponent_counter");
            }
            
            string avatarUrl = string.Empty;
            if (string.IsNullOrEmpty(playerData.user_id) || playerData.user_id.StartsWith("Guest_"))
            {
                avatarUrl = UserAvatar.GetDefaultAvatarUrl();
            }
            else
            {
                avatarUrl = UserAvatar.GetAvatarUrl(playerData.user_id, UserAvatar.SizeTier.Small);
            }
            
            Sprite avatarSprite = null;
            // A sprite is applied only if OnPlayersReceived or a callback has already stored one
            // for this URL. A download that finishes later is applied by OnAvatarReceived.
            if (avatarsDictionary.TryGetValue(avatarUrl.GetHashCode(), out avatarSprite))
            {
                uiPlayer.UpdateSprite(avatarSprite);
            }
            // Waits one frame per opponent so that slots fill one after another.
            yield return null;
            uiInfoIdx++;
        }
    }

    private void OnAvatarReceived(Sprite avatar, string url )
    {
        // Stores the sprite under the URL hash, replacing any earlier placeholder.
        int requestedUrlHashed = url.GetHashCode();
        if (avatarsDictionary.ContainsKey(requestedUrlHashed))
        {
            avatarsDictionary[requestedUrlHashed] = avatar;
        }
        else
        {
            avatarsDictionary.Add(requestedUrlHashed, avatar);
        }

        // update ui
        int totalPlayers = PlayersInfo.Length;
        // Rebuilds each slot's small avatar URL from its UserID and updates the first slot whose
        // hash matches the downloaded URL.
        for (int i = 0; i < totalPlayers; i++)
        {
            UIMatchmakingInfo playerInfoUI = PlayersInfo[i];
            string userAvatarUrl = UserAvatar.GetAvatarUrl(playerInfoUI.UserID, UserAvatar.SizeTier.Small);
            int hashedUserAvatarUrl = userAvatarUrl.GetHashCode();
            if (hashedUserAvatarUrl == requestedUrlHashed)
            {
                playerInfoUI.UpdateSprite(avatarsDictionary[requestedUrlHashed]);
                break;
            }
        }
    }

    private void OnAvatarFailedReceived(string requestedUrl)
    {
        // Avatar failed to be received, set default avatar to prevent trying receive again
        if (avatarsDictionary.ContainsKey(requestedUrl.GetHashCode()))
        {
            avatarsDictionary[requestedUrl.GetHashCode()] = PlayerData.Instance.DefaultAvatarSprite;
        }
        else
        {
            avatarsDictionary.Add(requestedUrl.GetHashCode(), PlayerData.Instance.DefaultAvatarSprite);
        }
    }
    #endregion
}
