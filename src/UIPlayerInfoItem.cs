/*
 * Shows one player slot in a room or results list and changes its look by status through a state
 * machine built on FSM. Setup stores the Data entry, refreshes the avatar when the user changes,
 * resets the reward animations and chat, then switches to the state matching Data.Status. Each
 * state's OnStateEnter turns the shared serialized objects and texts on or off. Avatar loading is
 * asynchronous: the request URL kept in avatarUrl lets the callbacks drop replies meant for an
 * earlier user. Data.CompareDataSorting gives the list order, and the other public methods adjust
 * score, chat, stopwatch and visibility after Setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIPlayerInfoItem : FSM
{
    /// <summary>
    /// Snapshot of one slot's player, passed to Setup; UserSprite also serves as a cache filled
    /// when an avatar arrives.
    /// </summary>
    public class Data
    {
        public string          UserId;
        public string          UserName;
        public PlayerInRankData RankData;
        public Sprite          UserSprite;
        public Status          Status;
        public bool            IsHost;
        public bool            IsThePlayer;
        public bool            IsPlaying;
        
        /// <summary>
        /// Orders slots by Status in enum order, so Reward comes first and Empty last. Reward slots
        /// are then ordered by ascending rank. Other slots put the host first, then the local
        /// player, then entries with a UserId, then UserId descending. Example: x Reward rank 3
        /// against y Default gives a negative result, so x sorts first. Ids "b" and "a" give
        /// -("b".CompareTo("a")) = -1, so "b" comes first.
        /// </summary>
        public static int CompareDataSorting(Data x, Data y)
        {
            // Status decides first, using the declared enum order (Reward 0 through Empty 5).
            if ((int)y.Status != (int)x.Status)
                return Comparer<Status>.Default.Compare(x.Status, y.Status);
                
            // Both entries share a status here, so this is the all-Reward case: rank alone
            // decides, and the host and player checks below never run for it.
            if (y.Status == Status.Reward)
                return Comparer<int>.Default.Compare (x.RankData.rank, y.RankData.rank);

            // Host, then local player, act as tie-breakers: a true flag on y puts x after it, and
            // a true flag only on x puts x first.
            if (y.IsHost)
                return 1;
            else if (x.IsHost)
                return -1;

            if (y.IsThePlayer)
                return 1;
            else if (x.IsThePlayer)
                return -1;

            // Entries with no UserId go to the end.
            if (y.UserId == null)
                return -1;
            else if (x.UserId == null)
                return 1;
            
            // Negated so that ids sort in descending order.
            return -x.UserId.CompareTo(y.UserId);
        }
    }

    [Header("Objects")]
    [SerializeField] private GameObject solidBackground;
    [SerializeField] private GameObject alphaBackground;

    [SerializeField] private GameObject avatarRoot;
    [SerializeField] private GameObject matchmakingRoot;
    [SerializeField] private GameObject emptyRoot;
    [SerializeField] private GameObject rankRoot;
    [SerializeField] private GameObject stopwatchRoot;
    [SerializeField] private GameObject playerEffectsRoot;

    /// <summary>
    /// Spun by Update only while active in the hierarchy; the Invited state shows it.
    /// </summary>
    [SerializeField] private RectTransform loadingWheelTransform;
    
    [SerializeField] private UIChatPlayer chatRoot;
    
    [SerializeField] private Button inviteUserButton;
    [SerializeField] private CanvasGroup canvasRoot;

    [Header("Graphics")]
    [SerializeField] private Image userImage;
    [SerializeField] private Text tfRankNumber;
    [SerializeField] private Text tfOrderNumber;
    [SerializeField] private Text tfUserName;
    [SerializeField] private Text tfHost;
    [SerializeField] private Text tfScore;
    [SerializeField] private Text tfStopwatch;
    
    [SerializeField] private Text tfChallenge;

    [Header("Colors")]
    [SerializeField] private Color                            thePlayerColor               = Color.green;
    [SerializeField] private Color                            otherPlayersColor            = Color.white;
    /// <summary>
    /// Recolored on each state entry to mark the local player's slot.
    /// </summary>
    [SerializeField] private List<Graphic>                    thePlayerColoredParts;

    [Header("Animations")]
    [SerializeField] private Animation rewardAnim;
    [SerializeField] private Animation rewardPlayerAnim;
    [SerializeField] private Animation rewardFadeAnim;

    public  Data        UserData    { get { return playerData; } }
    
    private DefaultState      defaultState;
    private RewardState       rewardState;
    private QuitState         quitState;
    private InvitedState      invitedState;
    private MatchmakingState  matchMakingState;
    private EmptyState        emptyState;

    /// <summary>
    /// Current entry, set by Setup; the states and several public methods read it, so Setup must
    /// run first.
    /// </summary>
    private Data                                              playerData;
    /// <summary>
    /// URL of the avatar request in flight. The callbacks compare against it, and it is emptied
    /// when a reply is applied or the slot becomes Empty.
    /// </summary>
    private string                                            avatarUrl;

    /// <summary>
    /// Last slot number written to the labels; starts at 0.
    /// </summary>
    private int                                               index;

    /// <summary>
    /// The declared order is also the sort order used in CompareDataSorting.
    /// </summary>
    public enum Status
    {
        Reward,
        Quit,
        Default,
        Invited,
        Matchmaking,
        Empty,
    };

    /// <summary>
    /// Creates one instance of each state, bound to this item, and every later Setup reuses them.
    /// </summary>
    private void Awake()
    {
        defaultState          = new DefaultState(this);
        rewardState = new RewardState(this);
        quitState             = new QuitState(this);
        invitedState          = new InvitedState (this);
        matchMakingState      = new MatchmakingState (this);
        emptyState = new EmptyState(this);
    }
    
    protected override void Update()
    {
        base.Update();

        // The angle is computed from Time.time rather than accumulated: -60 * t * 3.6 = -216
        // degrees per second. At t = 5 s this gives -1080, which is three full turns.
        if (loadingWheelTransform.gameObject.activeInHierarchy)
            loadingWheelTransform.rotation = Quaternion.Euler(0, 0, -60 * Time.time * 360/100f);
    }
    
    /// <summary>
    /// Fills the slot with idx and data, then enters the state for data.Status; calling it again
    /// reuses the slot for another entry.
    /// </summary>
    public void Setup(int idx, Data data)
    {
        // Labels are rewritten only when the number changes. Because index starts at 0, a first
        // call with idx 0 keeps the labels as authored.
        if (index != idx)
        {
            tfOrderNumber.text = idx.ToString();
            tfRankNumber.text = idx.ToString();
        }

        index = idx;

        var prevData = playerData;
        playerData = data;

        // The avatar is refreshed only for a known user that differs from the previous entry.
        // Setting the same user again keeps its sprite and any request in flight.
        if (data.UserId != null)
        {
            if (prevData == null ||
                prevData.UserId  == null ||
               prevData.UserId != data.UserId)
            {
                UpdateUserAvatar();
            }
        }

        // Puts the local-player reward animation back to its start so that a reused slot does not
        // show it mid-play.
        rewardPlayerAnim.Stop();
        GameUtils.Reset(rewardPlayerAnim);
        rewardPlayerAnim.Rewind();

        // Playing, jumping to normalizedTime 1 and sampling applies rewardAnim's final pose at
        // once, with no visible run; PlayRewardAnim later replays it from the start.
        rewardAnim.Play();
        rewardAnim[rewardAnim.clip.name].normalizedTime = 1;
        rewardAnim.Sample();

        chatRoot.ClearChat();
        
        // Each Status value maps to its state object; SwitchState is inherited from FSM.
        switch (data.Status)
        {
            case Status.Default:
                SwitchState(defaultState);
                break;
            case Status.Reward:
                SwitchState(rewardState);
                break;
            case Status.Quit:
                SwitchState(quitState);
                break;
            case Status.Invited:
                SwitchState(invitedState);
                break;
            case Status.Matchmaking:
                SwitchState(matchMakingState);
                break;
            case Status.Empty:
                SwitchState(emptyState);
                break;
        }
    }

    public void ClearChat()
    {
        chatRoot.ClearChat();
    }

    public void SetChatMessage(ChatManager.ChatIDs chatID, bool animate = true)
    {
        chatRoot.ReceivedChatMessage(chatID, animate);
    }
    
    /// <summary>
    /// Works only in the reward state and flips tfScore between score and time. When
    /// isShowingPoints is true the score is on screen, so the time is written and the flag turns
    /// false. Only stroke play sets the flag when RewardState is entered.
    /// </summary>
    public void TogglePoints()
    {
        if (currentState != rewardState)
            return;

        if (rewardState.isShowingPoints)
            tfScore.text = UIUtils.SecondsToTimeStringOnlySeconds(playerData.RankData.time);
        else
            tfScore.text = playerData.RankData.score.ToString();
        
        rewardState.isShowingPoints = !rewardState.isShowingPoints;
    }

    /// <summary>
    /// Shows pos on the stopwatch only when pos is positive and the last match in the challenge
    /// data was stroke play; pos 0 or any other mode hides it.
    /// </summary>
    public void ToggleStopwatch(int pos)
    {
        MatchResultsData mr = FriendsManager.Instance.Challenges.GetLastMatchResults();
        if (pos > 0 && mr.GamePlayType == GameManager.GameplayTypes.strokePlay)
        {
            tfStopwatch.text = pos.ToString ();
            stopwatchRoot.SetActive (true);
        }
        else
        {
            stopwatchRoot.SetActive (false);
        }
    }

    /// <summary>
    /// Enabling shows the localized still-playing text in the score field; disabling only hides the
    /// field and leaves its text.
    /// </summary>
    public void ToggleMatchInProgress(bool enabled)
    {
        tfScore.gameObject.SetActive(enabled);

        if (enabled)
            tfScore.text = LocalizationManager.Instance.GetLocaleString("leaderboard_still_playing");
    }
    
    /// <summary>
    /// Only alpha changes; the objects stay active.
    /// </summary>
    public void ToggleVisibility(bool enabled)
    {
        canvasRoot.alpha = enabled ? 1f : 0f;
    }

    /// <summary>
    /// Empty, Invited and Matchmaking slots keep their own name text (Invited shows a waiting
    /// string), so the user name is written only for the other statuses.
    /// </summary>
    public void UpdatePlayerName()
    {
        if (playerData.Status == Status.Empty ||
            playerData.Status == Status.Invited ||
            playerData.Status == Status.Matchmaking)
        {
            return;
        }
        
        tfUserName.text = playerData.UserName;
    }
    
    /// <summary>
    /// Restarts the shared reward animation from its start, and also the player animation for the
    /// local player's slot.
    /// </summary>
    public void PlayRewardAnim()
    {
        GameUtils.Reset(rewardAnim);
        rewardAnim.Rewind();
        rewardAnim.Play();

        if (playerData.IsThePlayer)
        {
            GameUtils.Reset(rewardPlayerAnim);
            rewardPlayerAnim.Rewind();
            rewardPlayerAnim.Play();
        }
    }

    /// <summary>
    /// Looks the id up in this order: the local player, then friends, then known strangers. Names
    /// for the last two go through BuildDisplayNameFromFacebookName, and an unknown id gets a fixed
    /// placeholder string.
    /// </summary>
    public static string FindPlayerName(string id)
    {
        if (id == PlayerData.Instance.Id)
            return PlayerData.Instance.CoreDetails.DisplayName;

        FriendData friend = FriendsManager.Instance.UserFriends.GetFriendData(id);
        if (friend != null)
            return CoreUserDetails.BuildDisplayNameFromFacebookName(friend.CoreDetails.DisplayName);

        UserData user = StrangerUsersManager.Instance.GetDataForUser(id);
        if (user != null)
            return CoreUserDetails.BuildDisplayNameFromFacebookName(user.CoreDetails.DisplayName);

        return "???????????";
    }

    // private methods
    private void UpdateUserAvatar()
    {
        // The local player's sprite is always read again from PlayerData and cached in UserSprite,
        // with the default avatar as fallback. Other users use the cached sprite or request one;
        // the request returns a sprite to show now and writes its URL to avatarUrl for the
        // callbacks.
        if (playerData.IsThePlayer)
        {
            playerData.UserSprite = PlayerData.Instance.AvatarSprite;
            if (playerData.UserSprite != null)
            {
                userImage.sprite = playerData.UserSprite;
            }
            else
            {
                userImage.sprite = UserAvatar.DefaultSprite;
            }
        }
        else
        {
            if (playerData.UserSprite == null)
            {
                userImage.sprite = UserAvatar.GetOrRequestUserAvatar(playerData.UserId,
                                                                     OnAvatarReceived,
                                                                     OnAvatarFailedReceived,
                                                                     out avatarUrl,
                                                                     UserAvatar.SizeTier.Default);
            }
            else
            {
                userImage.sprite = playerData.UserSprite;
            }
        }
    }

    /// <summary>
    /// A reply whose URL differs from avatarUrl belongs to an earlier request and is ignored. An
    /// applied sprite is cached in playerData, and avatarUrl is emptied so that a repeated reply is
    /// dropped.
    /// </summary>
    private void OnAvatarReceived(Sprite avatarSprite, string requestedUrl)
    {
        if (requestedUrl != avatarUrl)
            return;

        playerData.UserSprite = avatarSprite;
        userImage.sprite      = avatarSprite;
        avatarUrl             = string.Empty;
    }

    /// <summary>
    /// When the current request fails, UpdateUserAvatar runs again; for another user UserSprite is
    /// still null, so this issues a fresh request.
    /// </summary>
    private void OnAvatarFailedReceived(string requestedUrl)
    {
        if (requestedUrl != avatarUrl)
            return;

        if (!string.IsNullOrEmpty(playerData.UserId))
        {
            UpdateUserAvatar();
        }
    }

    private class DefaultState : FSMState<UIPlayerInfoItem>
    {
        public DefaultState(UIPlayerInfoItem owner) : base(owner)
        {

        }

        /// <summary>
        /// Shows the order number, avatar and name, with the host label only on the host's slot;
        /// the score field's visibility is left as it was.
        /// </summary>
        public override void OnStateEnter()
        {
            owner.solidBackground.SetActive(true);
            owner.alphaBackground.SetActive(false);

            owner.tfOrderNumber.gameObject.SetActive(true);
            owner.rankRoot.SetActive(false);
            owner.loadingWheelTransform.gameObject.SetActive(false);

            owner.avatarRoot.SetActive(true);
            owner.matchmakingRoot.SetActive(false);
            owner.emptyRoot.SetActive(false);
            owner.playerEffectsRoot.SetActive(false);
            owner.stopwatchRoot.SetActive(false);
            
            foreach (Graphic g in owner.thePlayerColoredParts)
                g.color = owner.playerData.IsThePlayer ? owner.thePlayerColor : owner.otherPlayersColor;

            owner.tfHost.text = LocalizationManager.Instance.GetLocaleString("room_host");
            owner.tfUserName.text = owner.playerData.UserName;
            owner.tfUserName.gameObject.SetActive(true);
            owner.tfHost.gameObject.SetActive(owner.playerData.IsHost);
        }
    }

    private class RewardState : FSMState<UIPlayerInfoItem>
    {
        /// <summary>
        /// True while tfScore holds the score rather than the time; TogglePoints reads and flips
        /// it.
        /// </summary>
        public bool isShowingPoints;
        
        public RewardState(UIPlayerInfoItem owner) : base(owner)
        {

        }

        /// <summary>
        /// Shows the rank instead of the order number, and player effects and rewardPlayerAnim only
        /// for the local player. The result shown depends on the last match's gameplay type; for
        /// types other than stroke play and rush the score text is left unchanged.
        /// </summary>
        public override void OnStateEnter()
        {
            owner.solidBackground.SetActive(true);
            owner.alphaBackground.SetActive(false);

            owner.tfOrderNumber.gameObject.SetActive(false);
            owner.rankRoot.SetActive(true);
            owner.loadingWheelTransform.gameObject.SetActive(false);

            owner.avatarRoot.SetActive(true);
            owner.matchmakingRoot.SetActive(false);
            owner.emptyRoot.SetActive(false);
            owner.playerEffectsRoot.SetActive(owner.playerData.IsThePlayer);
            owner.stopwatchRoot.SetActive(false);

            owner.tfScore.gameObject.SetActive(true);
            owner.tfHost.gameObject.SetActive(owner.playerData.IsHost);

            owner.rewardPlayerAnim.enabled = owner.playerData.IsThePlayer;

            owner.tfUserName.text = owner.playerData.UserName;

            foreach (Graphic g in owner.thePlayerColoredParts)
                g.color = owner.playerData.IsThePlayer ? owner.thePlayerColor : owner.otherPlayersColor;

            MatchResultsData mr = FriendsManager.Instance.Challenges.GetLastMatchResults();
            // Stroke play shows the score first and marks it, so TogglePoints switches to the time
            // next.
            if (mr.GamePlayType == GameManager.GameplayTypes.strokePlay)
            {
                isShowingPoints = true;
                owner.tfScore.text = owner.playerData.RankData.score.ToString();
            }
            else if (mr.GamePlayType == GameManager.GameplayTypes.rush)
            {
                // In rush mode the fade starts unless it is already running. A time of zero or
                // less shows the still-playing text while the fade runs. Once a time exists, the
                // fade stops and the seconds are shown.
                if (!owner.rewardFadeAnim.isPlaying)
                {
                    owner.rewardFadeAnim.Rewind();
                    owner.rewardFadeAnim.Play();
                }
                
                if (owner.playerData.RankData.time <= 0)
                {
                    owner.tfScore.text = LocalizationManager.Instance.GetLocaleString("leaderboard_still_playing");
                }
                else
                {
                    owner.rewardFadeAnim.Stop();
                    owner.tfScore.text = UIUtils.SecondsToTimeStringOnlySeconds(owner.playerData.RankData.time);
                }
            }
        }
    }

    private class QuitState : FSMState<UIPlayerInfoItem>
    {
        public QuitState(UIPlayerInfoItem owner) : base(owner)
        {

        }

        /// <summary>
        /// Entering this state leaves every object as the previous state set it.
        /// </summary>
        public override void OnStateEnter()
        {

        }
    }

    private class InvitedState : FSMState<UIPlayerInfoItem>
    {
        public InvitedState(UIPlayerInfoItem owner) : base(owner)
        {
            
        }

        /// <summary>
        /// Waiting slot: translucent background, the wheel that Update spins, avatar kept, score
        /// hidden, and the name replaced by the localized waiting text.
        /// </summary>
        public override void OnStateEnter()
        {
            owner.solidBackground.SetActive(false);
            owner.alphaBackground.SetActive(true);

            owner.tfOrderNumber.gameObject.SetActive(true);
            owner.rankRoot.SetActive(false);
            owner.loadingWheelTransform.gameObject.SetActive(true);

            owner.avatarRoot.SetActive(true);
            owner.matchmakingRoot.SetActive(false);
            owner.emptyRoot.SetActive(false);
            owner.playerEffectsRoot.SetActive(false);
            owner.stopwatchRoot.SetActive(false);

            owner.tfScore.gameObject.SetActive(false);

            foreach (Graphic g in owner.thePlayerColoredParts)
                g.color = owner.playerData.IsThePlayer ? owner.thePlayerColor : owner.otherPlayersColor;

            owner.tfHost.text = LocalizationManager.Instance.GetLocaleString("room_host");
            owner.tfUserName.text = LocalizationManager.Instance.GetLocaleString("room_waiting");
            owner.tfUserName.gameObject.SetActive(true);
            owner.tfHost.gameObject.SetActive(owner.playerData.IsHost);
        }
    }
    
    /// <summary>
    /// Has no OnStateEnter override of its own; none of the states here ever activates
    /// matchmakingRoot.
    /// </summary>
    private class MatchmakingState : FSMState<UIPlayerInfoItem>
    {
        public MatchmakingState(UIPlayerInfoItem owner) : base(owner)
        {
            
        }
    }

    private class EmptyState : FSMState<UIPlayerInfoItem>
    {
        public EmptyState(UIPlayerInfoItem owner) : base(owner)
        {
            
        }

        /// <summary>
        /// Free seat: hides the avatar, name, host label, score and wheel, shows emptyRoot, and
        /// uses otherPlayersColor whatever IsThePlayer says.
        /// </summary>
        public override void OnStateEnter()
        {
            owner.solidBackground.SetActive(false);
            owner.alphaBackground.SetActive(true);

            owner.tfOrderNumber.gameObject.SetActive(true);
            owner.rankRoot.SetActive(false);

            owner.avatarRoot.SetActive(false);
            owner.matchmakingRoot.SetActive(false);
            owner.emptyRoot.SetActive(true);
            owner.playerEffectsRoot.SetActive(false);
            owner.stopwatchRoot.SetActive(false);

            owner.tfScore.gameObject.SetActive(false);
            owner.loadingWheelTransform.gameObject.SetActive(false);

            owner.tfUserName.gameObject.SetActive(false);
            owner.tfHost.gameObject.SetActive(false);

            foreach (Graphic g in owner.thePlayerColoredParts)
                g.color = owner.otherPlayersColor;

            // Emptying avatarUrl means replies that carry an earlier request's URL no longer match
            // and are ignored.
            owner.avatarUrl = String.Empty;

            // The invite button is clickable, and the challenge text is shown, only when the local
            // player hosts the challenge; the text is set only in that case.
            bool show_invite = FriendsManager.Instance.Challenges.PlayerIsHost ();
            owner.inviteUserButton.interactable = show_invite;
            if (show_invite) {
                owner.tfChallenge.text = LocalizationManager.Instance.GetLocaleString ("friends_challenge_more");
            }
            owner.tfChallenge.gameObject.SetActive (show_invite);
        }
    }
}
