/*
 * Runs a leaderboard page with four category tabs (League, Friends, Country, World), each showing
 * a prize table, a title and a virtualized list of ranked entries. InvokeShowStart sets up the
 * header, footer and tabs, picks the starting tab and calls SetupScrollSection, which restarts the
 * FillScroller coroutine. FillScroller reuses cached data, loads saved data or sends a request and
 * waits for LeaderboardDataResponse, then builds the entry list, creates the pooled row objects
 * and binds two pinned copies of the player's own row. While scrolling, Signal_OnActualItemChanged
 * moves the fixed pool of rows and rebinds them to entries. The fillingScroller and
 * waitingLeaderboardDataResponse flags keep scroll callbacks, the last-week popup and the
 * pinned-row checks idle while a fill is running, and Update drives the countdown, the loading
 * spinner and the scrollbar fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using golf;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TorroLor.MUGOlf;

public class UILeaderboardPage : UIPage
{
    // ID OF USER LEAGUE
    public static uint UserLeagueIdx = 0;

    [Header("---------------")]
    public GameObject LeaderboardItemPrefab;
    public Text TfTitle;

    [Header("tab button ")]
    public UITabButtonSelector BtLeagueTab;
    public UITabButtonSelector BtFriendsTab;
    public UITabButtonSelector BtCountryTab;
    public UITabButtonSelector BtWorldTab;

    public UILeaderboardInfoPrize[] Prizes;

    [Header("scroller section ")]
    public Transform ScrollerContentTransform;
    public ScrollerController ScrollerController;

    public CanvasGroup scrollbarCanvasGroup;
    public Scrollbar scrollbar;

    public GameObject WorldGo;
    public GameObject LeagueGo;
    public GameObject CountryGo;
    public GameObject FriendsGo;
    public GameObject[] Leagues;

    public Image CountryFlag;

    public GameObject LoadingFillScroller;
    public Transform PlayerLeaderboardItemTopParent;
    public Transform PlayerLeaderboardItemParent;

    public GameObject NoResultsGo;
    public Text TfNoResults;
    public UIEnhancedButton BtInviteFriends;
    public Text TfInviteFriendsBtnLabel;

    public Text TfLastCompetition;
    public Text TfCompetitionEnd;

    public Button BtInfo;

    /// <summary>
    /// NONE is -1, so League through World map to 0..3. Only savedLeaderboardCategory uses NONE, to
    /// mean that no tab has been chosen yet.
    /// </summary>
    public enum LeaderboardCategories
    {
        NONE = -1,
        League,
        Friends,
        Country,
        World
    }

    /// <summary>
    /// Cleared when the page finishes hiding; no code in this class reads it.
    /// </summary>
    public static bool NoEnterAnim = false;


    /// <summary>
    /// Number of spare rows kept above and below the visible window. The pool holds the truncated
    /// visible count plus twice this value, so 6 visible rows give a pool of 16.
    /// </summary>
    private int scrollerPlus = 5;
    /// <summary>
    /// Stays -1 until the first successful fill sets the pool size. Until then the first-bind loop
    /// in Signal_OnActualItemChanged runs zero times.
    /// </summary>
    private int howManyItemsOnScroller = -1;

    private UIManager uiManager;
    private UIFooter footer;
    private UIHeader header;
    private UISharedBackground backGround;
    private bool isInitialized;

    /// <summary>
    /// The scroller's own setting, captured once at first show. FillScroller forces the setting to
    /// false while it rebuilds, and both FillScroller and StopFillScrollerCoroutine restore it from
    /// this copy.
    /// </summary>
    private bool disactivateItemsOutOfScroll;
    /// <summary>
    /// Set to the truncated row count in SetupScrollerControllerOffset, used to size the pool and
    /// compute forward rebind indices; howManyItemsOnScreenFloat keeps the untruncated value for
    /// the drag limit.
    /// </summary>
    private float howManyItemsOnScreen;
    private float howManyItemsOnScreenFloat;
    private UILeaderboardItem playerLeaderboardItemTop;
    private UILeaderboardItem playerLeaderboardItemBottom;
    /// <summary>
    /// Index of the player's entry in scrollerEntries, or -1 when the player is not in the list.
    /// The avatar refresh and the pinned-row visibility check both stop on -1.
    /// </summary>
    private int playerLeaderboardItemOnScrollerIdx;
    private List<leaderboard_entry> scrollerEntries;
    private LeaderboardCategories leaderboardCategory;
    /// <summary>
    /// Last index reported by the scroller. -1 means the pool has not been bound yet; each fill
    /// resets it so the next report binds every pooled row.
    /// </summary>
    private int prevActualItemIdx = -1;
    /// <summary>
    /// Becomes true only when GetSavedLeaderboardCategoryTab supplies the first default tab.
    /// LeaderboardDataResponse then switches to the tab with the best prize and clears it.
    /// </summary>
    private bool changeTabForBestResults;
    /// <summary>
    /// An instance field, so the chosen tab survives hiding and showing the page.
    /// </summary>
    private LeaderboardCategories savedLeaderboardCategory = LeaderboardCategories.NONE;

    private bool fillingScroller;
    private Coroutine fillScrollerCoroutine;
    /// <summary>
    /// True while FillScroller waits for a server reply. It is cleared by LeaderboardDataResponse,
    /// by the 10 second timeout, by StopFillScrollerCoroutine and at show start. While it is set,
    /// the last-week results popup cannot open.
    /// </summary>
    private bool waitingLeaderboardDataResponse;
    /// <summary>
    /// Cleared when the page finishes hiding, so the next show reloads the data.
    /// </summary>
    private leaderboard leaderboardsData;
    private bool exiting;
    /// <summary>
    /// Scroll position restored after a fill if it is still within the entry count; tab switches
    /// reset it to 0.
    /// </summary>
    private int lastSavedScrollerItemIdx;
    /// <summary>
    /// Starting at -1 lets the first Update refresh the countdown as soon as TimeManager.time
    /// passes zero, instead of after a full second.
    /// </summary>
    private float competitionEndUpdateTimer = -1f;

    /// <summary>
    /// Scrollbar alpha change per second; at 5 a full fade takes 0.2 seconds.
    /// </summary>
    private float alphaSpeed = 5f;

    public override void PlayShowSound()
    {
        // no show sound. we have custom sound when the new results are displayed
    }
    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        // Cached here because the signal handlers and SetupScrollerControllerOffset use uiManager
        // later.
        uiManager = UIManager.Instance;

        // Shows the footer and header only when they are missing or inactive, so the instances
        // already on screen are reused.
        if (footer == null || !footer.gameObject.activeInHierarchy)
        	footer = uiManager.Show<UIFooter>();

        if (header == null || !header.gameObject.activeInHierarchy)
        	header = uiManager.Show<UIHeader>();
        
        if (backGround == null)
			backGround = UIManager.Instance.Get<UISharedBackground>();

        // Set before Show so the shared background appears without its animation.
        backGround.SkipAnimation = true;
        uiManager.Show<UISharedBackground>();
        
        footer.SelectButton(FooterButtonIds.LEADERBOARDS);

        footer.HideFreeRewards();

        header.SetupLayout(UIHeader.Layout.ShowPageName);
        header.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("menu_leaderboards"));

        var isLoggedWithFacebook = (LoginManager.Instance.PlayerLoginData.realm == create_session.realm_enum.Facebook);

        // These buttons must be toggled before the fallback check further down, which reads the
        // Friends button's activeSelf.
        BtFriendsTab.Button.gameObject.SetActive(ConfigurationManager.Instance.LeaderboardsConfigs.IsLeaderboardFriendsEnabled());
        BtWorldTab.Button.gameObject.SetActive(ConfigurationManager.Instance.LeaderboardsConfigs.IsLeaderboardWorldEnabled());

        // Taken from local player data for now; FillScroller replaces it if the server reports
        // another league.
        UserLeagueIdx = PlayerData.Instance.ActivityDetails.League; 

        BtLeagueTab.Setup("ranking_league_tab", true);
        BtFriendsTab.Setup("ranking_friends_tab", false);
        BtCountryTab.Setup("ranking_country_tab", false);
        BtWorldTab.Setup("ranking_world_tab", false);

        NoResultsGo.SetActive(false);
        BtInviteFriends.gameObject.SetActive(false);

        TfLastCompetition.text = LocalizationManager.Instance.GetLocaleString("ranking_last_week_result");
        // Clears the countdown text and forces a refresh on the next Update.
        competitionEndUpdateTimer = -1f;
        TfCompetitionEnd.text = string.Empty;

        changeTabForBestResults = false;
        // One-time setup. The item size is measured once from the scroller's RectTransform, while
        // the offset computed here is recomputed on every fill.
        if (!isInitialized)
        {
            leaderboardCategory = GetSavedLeaderboardCategoryTab();
            disactivateItemsOutOfScroll = ScrollerController.disactivateItemsOutOfScroll;

            SetupScrollerControllerItemSize();
            SetupScrollerControllerOffset();

            isInitialized = true;
        }

        // change tab if this is not enabled (DONT START FROM WORLD)
        if (leaderboardCategory == LeaderboardCategories.World && (!ConfigurationManager.Instance.LeaderboardsConfigs.IsLeaderboardWorldEnabled()))
        {
            leaderboardCategory = LeaderboardCategories.Country;
        }
        else if (leaderboardCategory == LeaderboardCategories.Friends) // change tab if this is not enabled (DONT START FROM FRIENDS)
        {
            if ((!isLoggedWithFacebook) || (!BtFriendsTab.Button.gameObject.activeSelf))
            {
                leaderboardCategory = LeaderboardCategories.Country;
            }
        }

        // Clears state a stopped fill may have left, so the last-week button and the spinner start
        // idle.
        waitingLeaderboardDataResponse = false;
        LoadingFillScroller.SetActive(false);
        
        // SetupScrollSection starts the asynchronous fill; the prize table and title below are set
        // at once.
        SetupScrollSection();
        SetupPrizesSection();
        SetupCategoryName();

        // Set only by ClosePopupInternal. While it is set, the Friends, Country and World tab
        // handlers return early.
        exiting = false;
    }
    protected override void InvokeHideEnd()
    {
        // Dropping the data makes the next show fetch again or use saved data. The scroll position
        // is saved last and is skipped if a fill is still running.
        base.InvokeHideEnd();
        leaderboardsData = null;
        NoEnterAnim = false;
        SaveLastSavedScrollerItemIdx();
    }

    public override void OnBackButton()
    {
        Signal_OnBackRelease();
    }

    public LeaderboardCategories CurrentLeaderboardCategory()
    {
        return (leaderboardCategory);
    }
    /// <summary>
    /// Called on each tab switch so the new tab opens at its first entry.
    /// </summary>
    public void ResetLastSavedScrollerItemIdx()
    {
        lastSavedScrollerItemIdx = 0;
    }
    public void SaveLastSavedScrollerItemIdx()
    {
        // During a fill the scroller's index reflects a half-built list, so the previous saved
        // value is kept.
        if (!fillingScroller)
        {
            lastSavedScrollerItemIdx = ScrollerController.GetActualItemIdx();
        }
    }
    /// <summary>
    /// Receives the server data and ends the wait loop in FillScroller. On the first show it also
    /// compares the player's prize in each category and switches to the category with the largest
    /// prize.
    /// </summary>
    public void LeaderboardDataResponse(leaderboard data)
    {
        leaderboardsData = data;
        waitingLeaderboardDataResponse = false;
        LeaderboardsConfigurationHandler leaderboardsConfigs = ConfigurationManager.Instance.LeaderboardsConfigs;

        // Each best* value holds the player's weighted prize in that category, or -1 when there is
        // no prize. A hard-currency prize is multiplied by 10000 so it outranks soft amounts: 500
        // soft scores 500, while 2 hard scores 20000.
        if (changeTabForBestResults)
        {
            // first check each category's prize, then find the best tab & set it up

            int bestCountryPlace = -1;
            int bestLeaguePlace = -1;
            int bestWorldPlace = -1;
            int bestFriendsPlace = -1;

            // The first user entry is treated as the player's own rank. The award index is
            // 0-based, and the config getters take it +1, matching the 1..4 indices used in
            // SetupPrizesSection.
            if (leaderboardsData.user_country_leaderboard.Count > 0)
            {
                int userPlace = (int)leaderboardsData.user_country_leaderboard[0].rank;
                int countryPrizeIdx = LeaderboardsManager.Instance.GetLeaderboardCountryAwardIdx(userPlace);
                if (countryPrizeIdx >= 0)
                {
                    bestCountryPlace = leaderboardsConfigs.GetLeaderboardCountryPrizeAmount(countryPrizeIdx + 1);
                    CostData.CurrencyTypes curType = leaderboardsConfigs.GetLeaderboardCountryPrizeType(countryPrizeIdx + 1);
                    if (curType == CostData.CurrencyTypes.HardCurrency)
                    {
                        bestCountryPlace *= 10000;
                    }
                }
            }

            if (leaderboardsData.user_league_leaderboard.Count > 0)
            {
                int userPlace = (int)leaderboardsData.user_league_leaderboard[0].rank;
                uint league = leaderboardsData.user_league_leaderboard[0].league;
                int leaguePrizeIdx = LeaderboardsManager.Instance.GetLeaderboardLeagueAwardIdx((int)league, userPlace);
                if (leaguePrizeIdx >= 0)
                {
                    bestLeaguePlace = leaderboardsConfigs.GetLeaderboardLeaguePrizeAmount((int)league, leaguePrizeIdx + 1);
                    CostData.CurrencyTypes curType = leaderboardsConfigs.GetLeaderboardLeaguePrizeType((int)league, leaguePrizeIdx + 1);
                    if (curType == CostData.CurrencyTypes.HardCurrency)
                    {
                        bestLeaguePlace *= 10000;
                    }
                }
            }

            // World counts only when enabled in config, and Friends only when logged in with
            // Facebook; Country and League have no such gate.
            if (leaderboardsData.user_world_leaderboard.Count > 0 && leaderboardsConfigs.IsLeaderboardWorldEnabled())
            {
                int userPlace = (int)leaderboardsData.user_world_leaderboard[0].rank;
                int worldPrizeIdx = LeaderboardsManager.Instance.GetLeaderboardWorldAwardIdx(userPlace);
                if (worldPrizeIdx >= 0)
                {
                    bestWorldPlace = leaderboardsConfigs.GetLeaderboardWorldPrizeAmount(worldPrizeIdx + 1);
                    CostData.CurrencyTypes curType = leaderboardsConfigs.GetLeaderboardWorldPrizeType(worldPrizeIdx + 1);
                    if (curType == CostData.CurrencyTypes.HardCurrency)
                    {
                        bestWorldPlace *= 10000;
                    }
                }
            }

            bool isLoggedWithFacebook = (LoginManager.Instance.PlayerLoginData.realm == create_session.realm_enum.Facebook);
            if (leaderboardsData.user_friends_leaderboard.Count > 0 && isLoggedWithFacebook)
            {
                int userPlace = (int)leaderboardsData.user_friends_leaderboard[0].rank;
                int friendsPrizeIdx = LeaderboardsManager.Instance.GetLeaderboardFriendsAwardIdx(userPlace);
                if (friendsPrizeIdx >= 0)
                {
                    bestFriendsPlace = leaderboardsConfigs.GetLeaderboardFriendsPrizeAmount(friendsPrizeIdx + 1);
                    CostData.CurrencyTypes curType = leaderboardsConfigs.GetLeaderboardFriendsPrizeType(friendsPrizeIdx + 1);
                    if (curType == CostData.CurrencyTypes.HardCurrency)
                    {
                        bestFriendsPlace *= 10000;
                    }
                }
            }

            // now check who has the HIGHEST value
            if ((bestCountryPlace > bestWorldPlace) && (bestCountryPlace > bestLeaguePlace) && (bestCountryPlace > bestFriendsPlace)) // COUNTRY
            {
                leaderboardCategory = LeaderboardCategories.Country;
                SetSavedLeaderboardCategortyTab(leaderboardCategory);
                // SetupScrollSection stops the current fill and starts a new one; that fill finds
                // leaderboardsData set and skips the request.
                SetupScrollSection();
                SetupPrizesSection();
                SetupCategoryName();
            }

            if ((bestLeaguePlace > bestCountryPlace) && (bestLeaguePlace > bestWorldPlace) && (bestLeaguePlace > bestFriendsPlace)) // LEAGUE
            {
                leaderboardCategory = LeaderboardCategories.League;
                SetSavedLeaderboardCategortyTab(leaderboardCategory);
                SetupScrollSection();
                SetupPrizesSection();
                SetupCategoryName();
            }

            if ((bestFriendsPlace > bestCountryPlace) && (bestFriendsPlace > bestWorldPlace) && (bestFriendsPlace > bestLeaguePlace)) // FRIENDS
            {
                leaderboardCategory = LeaderboardCategories.Friends;
                SetSavedLeaderboardCategortyTab(leaderboardCategory);
                SetupScrollSection();
                SetupPrizesSection();
                SetupCategoryName();
            }

            // Cleared so later responses keep whatever tab the user is on.
            changeTabForBestResults = false;
        }
    }

    // SIGNALS
    public void Signal_OnBackRelease()
    {
        // Returns to the room page when a challenge room exists, otherwise to the main menu.
        if (FriendsManager.Instance.Challenges.HasRoom)
            uiManager.Show<UIRoomPage>();
        else
        	uiManager.Show<UIMain>();
    }
    public void Signal_OnInviteFriendsRelease()
    {
        if (exiting)
            return;
    }
    public void Signal_OnLeagueTabRelease()
    {
        leaderboardCategory = LeaderboardCategories.League;
            
        SetSavedLeaderboardCategortyTab(leaderboardCategory);
        ResetLastSavedScrollerItemIdx();
        SetupScrollSection();
        SetupPrizesSection();
        SetupCategoryName();
    }
    public void Signal_OnFriendsTabRelease()
    {
        if (exiting)
            return;

        // Without a Facebook login the login popup opens and the tab stays unchanged.
        var isLoggedWithFacebook = (LoginManager.Instance.PlayerLoginData.realm == create_session.realm_enum.Facebook);

        if (!isLoggedWithFacebook)
        {
            UIManager.Instance.Show<UIFacebookInviteLoginPopup>();
            return;
        }
        
        // If the friends permission is missing, only the request is made and this call does not
        // switch tabs; the switch happens only when the permission is already granted.
        if (!GolfFacebook.Instance.CheckPermission("user_friends"))
        {
            GolfFacebook.Instance.RequestPermission
            (
                () => 
                {       
                    return;
                },
                "user_friends"
            );
        }
        else
        {
            leaderboardCategory = LeaderboardCategories.Friends;
            
            SetSavedLeaderboardCategortyTab(leaderboardCategory);
            ResetLastSavedScrollerItemIdx();
            SetupScrollSection();
            SetupPrizesSection();
            SetupCategoryName();
        }
    }
    public void Signal_OnCountryTabRelease()
    {
        if (exiting)
            return;

        leaderboardCategory = LeaderboardCategories.Country;
            
        SetSavedLeaderboardCategortyTab(leaderboardCategory);
        ResetLastSavedScrollerItemIdx();
        SetupScrollSection();
        SetupPrizesSection();
        SetupCategoryName();
    }
    public void Signal_OnWorldTabRelease()
    {
        if (exiting)
            return;

        leaderboardCategory = LeaderboardCategories.World;
            
        SetSavedLeaderboardCategortyTab(leaderboardCategory);
        ResetLastSavedScrollerItemIdx();
        SetupScrollSection();
        SetupPrizesSection();
        SetupCategoryName();
    }
    public void Signal_OnInfoRelease()
    {
        // League has its own info popup; the generic popup is given the category before it is
        // shown.
        if (leaderboardCategory == LeaderboardCategories.League)
        {
            uiManager.Show<UILeaderboardInfoLeaguePopup>();
        } 
        else
        {
            UILeaderboardInfoPopup ip = uiManager.Get<UILeaderboardInfoPopup>();
            ip.Setup(leaderboardCategory);
            uiManager.Show<UILeaderboardInfoPopup>();
        }
    }
    public void Signal_OnLastWeekResultsRelease()
    {
        // Blocked while a reply is pending, since the popup is set up from the current category.
        if (waitingLeaderboardDataResponse)
            return;

        UILeaderboardLastWeekResultsPopup ip = uiManager.Get<UILeaderboardLastWeekResultsPopup>();
        ip.SetupPopup(leaderboardCategory);
        uiManager.Show<UILeaderboardLastWeekResultsPopup>();
    }
    public void Signal_OnFacebookRelease()
    {
        GameAudioManager.Instance.PlaySound("click");
        GolfFacebook.Instance.InviteFriends();
    }

    // OTHERS
    void OnPlayerAvatarReceived()
    {
        if (playerLeaderboardItemOnScrollerIdx < 0)
        {
            return;
        }
        playerLeaderboardItemTop.SetAvatar(PlayerData.Instance.AvatarSprite);
        playerLeaderboardItemBottom.SetAvatar(PlayerData.Instance.AvatarSprite);
    }
    /// <summary>
    /// Hides the list behind the last-week panel. During a fill nothing changes here, because
    /// FillScroller controls the list's visibility itself.
    /// </summary>
    private void OnLeaderboardLastWeekPanelAppeared()
    {
        if (!fillingScroller)
        {
            ScrollerController.scrollerContent.SetActive(false);
        }
    }
    /// <summary>
    /// Shows the list again as the last-week panel starts closing; the handler below does the same
    /// once it is removed.
    /// </summary>
    private void OnStartRemoveLastWeekResultPanel()
    {
        if (!fillingScroller)
        {
            ScrollerController.scrollerContent.SetActive(true);
        }
    }
    private void OnLastWeekResultPanelRemoved()
    {
        if (!fillingScroller)
        {
            ScrollerController.scrollerContent.SetActive(true);
        }
    }
    /// <summary>
    /// Row height is the scroller height split into 5 rows, or 6 on screens taller than twice their
    /// width, less 0.9 of the spacing. For example, a 2340x1080 screen gives a ratio of 2.17, so
    /// split is 6, and a 1000-unit rect with spacing 10 gives 1000/6 - 9 = 157.67.
    /// </summary>
    private void SetupScrollerControllerItemSize()
    {
        var rt = (RectTransform) ScrollerController.transform;
        float split = 5;
        int height = Screen.height;
        int width = Screen.width;
        if ((float)height / width > 2)
        {
            //this is when is 18.5:9 screen
            split = 6;
        }
        ScrollerController.itemSize = ((rt.rect.height / split) - ScrollerController.itemsSpace * 0.9f);
    }
    /// <summary>
    /// Converts the world-space height to canvas units by dividing by the canvas parent's scale.
    /// The visible row count is that height divided by row size plus spacing: 1000/(157.67+10) =
    /// 5.96, truncated to 5. The offset is half the height less half a row: 500 - 78.8 gives 421.
    /// </summary>
    private void SetupScrollerControllerOffset()
    {
        var rt = (RectTransform) ScrollerController.transform;

        var arr = new Vector3[4];
        rt.GetWorldCorners(arr);

        var hh = arr[1].y - arr[0].y;
        var ssc = uiManager.CanvasForeground.parent.localScale.y;

        howManyItemsOnScreen = hh / ssc / (ScrollerController.itemSize + ScrollerController.itemsSpace);
        howManyItemsOnScreenFloat = howManyItemsOnScreen;
        howManyItemsOnScreen = (int) howManyItemsOnScreen;

        ScrollerController.offset = (int) ((hh * 0.5f / ssc) - (ScrollerController.itemSize * 0.5f));
    }
    /// <summary>
    /// Keeps the pool ordered so that pool[0] shows entry idx - scrollerPlus. The first call binds
    /// every pooled row. Moving back takes rows from the end of the pool to the front, and moving
    /// forward takes them from the front to the end, binding each moved row to the entry that comes
    /// into range.
    /// </summary>
    private void Signal_OnActualItemChanged(int idx)
    {
        if (fillingScroller)
        {
            return;
        }
        
        if (prevActualItemIdx < 0)
        {
            for (var i = 0; i < howManyItemsOnScroller; i++)
            {
                var index = i;
                var itemIndex = (idx + i) - scrollerPlus;
                var go = ScrollerController.GetItemFromPool(index);
                SetupScrollerObject(go, itemIndex);
            }
        }
        else if (prevActualItemIdx > idx)
        {
            // Moving back from 10 to 8 binds the rows moved to the front to entries 4 and then 3,
            // so the window starts at 8 - 5 = 3.
            for (var i = 0; i < prevActualItemIdx - idx; i++)
            {
                var go = ScrollerController.GetItemFromPool(howManyItemsOnScroller - 1);
                ScrollerController.ItemsPool().RemoveAt(howManyItemsOnScroller - 1);
                ScrollerController.ItemsPool().Insert(0, go);
                var itemIndex = (prevActualItemIdx - i) - scrollerPlus - 1;
                SetupScrollerObject(go, itemIndex);
            }
        }
        else if (idx > prevActualItemIdx)
        {
            // Moving forward from 10 to 12 with 6 rows on screen binds entries 21 and 22 (10 + 6 +
            // 5, then 11 + 6 + 5). A pool of 16 starting at 7 ends at 22.
            for (var i = 0; i < idx - prevActualItemIdx; i++)
            {
                var go = ScrollerController.GetItemFromPool(0);
                ScrollerController.ItemsPool().RemoveAt(0);
                ScrollerController.ItemsPool().Add(go);
                var itemIndex = (prevActualItemIdx + i) + (int) howManyItemsOnScreen + scrollerPlus;
                SetupScrollerObject(go, itemIndex);
            }
        }

        prevActualItemIdx = idx;
    }
    /// <summary>
    /// An index outside the entry list parks the row at slot -5, moves it under the scroller's
    /// parent and deactivates it. An index in range positions the row, binds the entry and
    /// activates it. The bool tells the row whether it is on the Friends tab.
    /// </summary>
    private void SetupScrollerObject(GameObject go, int index)
    {
        if (index < 0 || index >= scrollerEntries.Count)
        {
            go.transform.localPosition = ScrollerController.IdxToLocalPosition(-5);
            go.transform.SetParent(ScrollerController.transform.parent, false);

            if (go.activeSelf)
            {
                go.SetActive(false);
            }
        }
        else
        {
            go.transform.localPosition = ScrollerController.IdxToLocalPosition(index);
            go.GetComponent<UILeaderboardItem>().SetData(scrollerEntries[index], leaderboardCategory == LeaderboardCategories.Friends);
            if (!go.activeSelf)
            {
                go.SetActive(true);
            }
        }
    }
    /// <summary>
    /// On the first call it defaults to World, or to Country when World is disabled, and arms the
    /// best-prize tab switch. Later calls return the last tab chosen.
    /// </summary>
    private LeaderboardCategories GetSavedLeaderboardCategoryTab()
    {
        if (savedLeaderboardCategory == LeaderboardCategories.NONE)
        {
            savedLeaderboardCategory = LeaderboardCategories.World;
            if (!ConfigurationManager.Instance.LeaderboardsConfigs.IsLeaderboardWorldEnabled())
            {
                savedLeaderboardCategory = LeaderboardCategories.Country;
            }
            changeTabForBestResults = true;
        }
        return savedLeaderboardCategory;
    }
    private void SetSavedLeaderboardCategortyTab(LeaderboardCategories leaderboardCategory)
    {
        savedLeaderboardCategory = leaderboardCategory;
    }
    private void SetupCategoryName()
    {
        // Only the four real categories set a title; NONE leaves the previous text.
        if (leaderboardCategory == LeaderboardCategories.League)
        {
            TfTitle.text = LocalizationManager.Instance.GetLocaleString("ranking_league");
        }
        else if (leaderboardCategory == LeaderboardCategories.Country)
        {
            TfTitle.text = LocalizationManager.Instance.GetLocaleString("ranking_country");
        }
        else if (leaderboardCategory == LeaderboardCategories.Friends)
        {
            TfTitle.text = LocalizationManager.Instance.GetLocaleString("ranking_friends");
        }
        else if (leaderboardCategory == LeaderboardCategories.World)
        {
            TfTitle.text = LocalizationManager.Instance.GetLocaleString("ranking_world");
        }
    }
    /// <summary>
    /// Converts the player's slot position from the scroll content into each pinned row's local
    /// space. The bottom copy shows while the real row is below it, and the top copy while the real
    /// row is above it. It exits when the list is empty or the player is not in it.
    /// </summary>
    private void CheckSnappedPlayerItems()
    {
        if (ScrollerController.scrollTotItems == 0)
            return;
            
        if (playerLeaderboardItemOnScrollerIdx<0)
            return;
        
        var posPlayer = ScrollerController.scrollerContent.transform.TransformPoint(ScrollerController.IdxToLocalPosition(playerLeaderboardItemOnScrollerIdx));
        var localPos = playerLeaderboardItemBottom.transform.InverseTransformPoint(posPlayer);
        PlayerLeaderboardItemParent.gameObject.SetActive(localPos.y < 0);

        localPos = playerLeaderboardItemTop.transform.InverseTransformPoint(posPlayer);
        PlayerLeaderboardItemTopParent.gameObject.SetActive(localPos.y > 0);

    }
    /// <summary>
    /// Stops any running fill, which also restores scroller state, then plays the panel sound and
    /// sets exiting so the tab handlers stop reacting.
    /// </summary>
    private void ClosePopupInternal()
    {
        StopFillScrollerCoroutine();

        GameAudioManager.Instance.PlaySound("menu_panel");
        exiting = true;
    }
    /// <summary>
    /// Activates only the badge whose array index matches leagueId; an id outside the array leaves
    /// every badge hidden.
    /// </summary>
    private void UpdateLeagues(int leagueId)
    {
        for (int i = 0, ic = Leagues.Length; i < ic; i++)
        {
            Leagues[i].SetActive(i == leagueId);        
        }
    }

    #region LOGIC OF BUILDING PAGE

    /// <summary>
    /// Marks the selected tab, shows that category's container and sets the flag or league badge,
    /// then restarts the fill. The previous fill is stopped first so two fills never build the list
    /// at once.
    /// </summary>
    private void SetupScrollSection()
    {
        BtLeagueTab.SetSelected(leaderboardCategory == LeaderboardCategories.League);
        BtFriendsTab.SetSelected(leaderboardCategory == LeaderboardCategories.Friends);
        BtCountryTab.SetSelected(leaderboardCategory == LeaderboardCategories.Country);
        BtWorldTab.SetSelected(leaderboardCategory == LeaderboardCategories.World);

        WorldGo.gameObject.SetActive(leaderboardCategory == LeaderboardCategories.World);
        LeagueGo.gameObject.SetActive(leaderboardCategory == LeaderboardCategories.League);
        CountryGo.gameObject.SetActive(leaderboardCategory == LeaderboardCategories.Country);
        FriendsGo.gameObject.SetActive(leaderboardCategory == LeaderboardCategories.Friends);

        if (leaderboardCategory == LeaderboardCategories.Country)
        {
            // Uses the player's local country code for now; FillScroller replaces it with the
            // country in the server data.
            CountryFlag.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(PlayerData.Instance.ActivityDetails.CountryCode);
        }
        else if (leaderboardCategory == LeaderboardCategories.League)
        {
            UpdateLeagues((int)UserLeagueIdx);
        }

        StopFillScrollerCoroutine();
        fillScrollerCoroutine = StartCoroutine(FillScroller());
    }
    /// <summary>
    /// Fills the four prize rows from config with 1-based prize indices 1..4 mapped to
    /// Prizes[0..3]. Equal minimum and maximum places show as one number ("1"), otherwise as a
    /// range ("4-10"). For NONE the arrays keep zeros, so each row reads "0". Prizes must hold at
    /// least four rows.
    /// </summary>
    private void SetupPrizesSection()
    {
        int howMany = 4;
        int[] amounts = new int[howMany];
        CostData.CurrencyTypes[] curTypes = new CostData.CurrencyTypes[howMany];
        int[] minPlace = new int[howMany];
        int[] maxPlace = new int[howMany];
        int prizeIdx = 0;

        for (int i = 0; i < howMany; i++)
        {
            prizeIdx++;
            if (leaderboardCategory == LeaderboardCategories.League)
            {
                int leagueIdx = (int)UserLeagueIdx;
                amounts[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardLeaguePrizeAmount(leagueIdx, prizeIdx);
                curTypes[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardLeaguePrizeType(leagueIdx, prizeIdx);
                minPlace[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardLeaguePrizePlacementMin(leagueIdx, prizeIdx);
                maxPlace[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardLeaguePrizePlacementMax(leagueIdx, prizeIdx);
            }
            else if (leaderboardCategory == LeaderboardCategories.Country)
            {
                amounts[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardCountryPrizeAmount(prizeIdx);
                curTypes[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardCountryPrizeType(prizeIdx);
                minPlace[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardCountryPrizePlacementMin(prizeIdx);
                maxPlace[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardCountryPrizePlacementMax(prizeIdx);
            }
            else if (leaderboardCategory == LeaderboardCategories.World)
            {
                amounts[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardWorldPrizeAmount(prizeIdx);
                curTypes[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardWorldPrizeType(prizeIdx);
                minPlace[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardWorldPrizePlacementMin(prizeIdx);
                maxPlace[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardWorldPrizePlacementMax(prizeIdx);
            }
            else if (leaderboardCategory == LeaderboardCategories.Friends)
            {
                amounts[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardFriendsPrizeAmount(prizeIdx);
                curTypes[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardFriendsPrizeType(prizeIdx);
                minPlace[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardFriendsPrizePlacementMin(prizeIdx);
                maxPlace[i] = ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardFriendsPrizePlacementMax(prizeIdx);
            }

            string placement = (minPlace[i] == maxPlace[i] ? minPlace[i].ToString() : minPlace[i].ToString() + "-" + maxPlace[i].ToString());
            string amount = StringUtils.FormatGroupSeparator(amounts[i]);

            bool isSoftCurrency = (curTypes[i] == CostData.CurrencyTypes.SoftCurrency);

            // The third argument is true for any currency type other than soft currency.
            Prizes[i].Setup(amount, placement, !isSoftCurrency);
        }
    }
    /// <summary>
    /// Acts only when a fill is tracked. Besides stopping it, it restores the scroller flag, shows
    /// the content and clears the wait flag, since the stopped coroutine never reaches its own
    /// cleanup.
    /// </summary>
    private void StopFillScrollerCoroutine()
    {
        if (fillScrollerCoroutine != null)
        {
            StopCoroutine(fillScrollerCoroutine);
            fillScrollerCoroutine = null;
            fillingScroller = false;
            ScrollerController.disactivateItemsOutOfScroll = disactivateItemsOutOfScroll;
            ScrollerController.scrollerContent.SetActive(true);
            waitingLeaderboardDataResponse = false;
        }
    }
    private void TraceLeaderboardsEntries(List<leaderboard_entry> entries)
    {
        var howManyEntries = entries.Count;

        if (howManyEntries == 0)
        {
            return;
        }

        howManyEntries = Mathf.Min(howManyEntries, 10);

        for (var i = 0; i < howManyEntries; i++)
        {
            var entry = entries[i];
        }
    }
    /// <summary>
    /// Builds a placeholder row for a friend with no result, with rank 0 and the friend's id,
    /// Facebook id, name and level.
    /// </summary>
    private leaderboard_entry FriendInfoToLeaderboardEntry(FriendData friendInfo)
    {
        var entry = new leaderboard_entry {
            user_id = friendInfo.CoreDetails.Id,
            facebook_id = friendInfo.StatusDetails.FacebookId,
            display_name = friendInfo.CoreDetails.DisplayName,
            level = friendInfo.Level,
            rank = 0
        };
        
        return entry;
    }
    /// <summary>
    /// Rebuilds the list for the current tab across several frames. It hides the list, gets the
    /// data, chooses the entries, creates any missing pooled rows, binds the pinned player rows,
    /// lays out the no-results state, and then restores the scroll position and scrollbar.
    /// </summary>
    private IEnumerator FillScroller()
    {
        // Info is disabled only on the League tab while no data is loaded; a successful fill
        // enables it again.
        BtInfo.interactable = (leaderboardsData != null || leaderboardCategory != LeaderboardCategories.League);

        // The fill flag makes scroll callbacks return early. Snapping is turned off and rows out
        // of view are kept active while rows are rebuilt.
        fillingScroller = true;
        ScrollerController.snappingOn = false;
        ScrollerController.disactivateItemsOutOfScroll = false;

        var scrollerRootRectTransform = ScrollerController.transform.parent as RectTransform;

        // Tabs other than Friends get the standard top inset at once; for every tab the inset is
        // set again once the no-results state is known.
        if (leaderboardCategory != LeaderboardCategories.Friends)
        {
            scrollerRootRectTransform.offsetMax = new Vector2(scrollerRootRectTransform.offsetMax.x, -263.825f);
        }

        // The list and scrollbar are detached and hidden so the rebuild is not visible; both are
        // restored at the end of a successful fill.
        ScrollerController.scrollerContent.SetActive(false);
        ScrollerController.GetComponent<ScrollRect>().verticalScrollbar = null;
        scrollbar.enabled = false;
        playerLeaderboardItemOnScrollerIdx = -1;
        PlayerLeaderboardItemParent.gameObject.SetActive(false);
        PlayerLeaderboardItemTopParent.gameObject.SetActive(false);
        NoResultsGo.SetActive(false);
        
        BtInviteFriends.gameObject.SetActive(false);

        prevActualItemIdx = -1;

        yield return new WaitForEndOfFrame();

        // Cached data is reused as is. Otherwise saved data is tried only when under 2 seconds
        // remain to the next competition (negative values included); in every other case a request
        // is sent and the coroutine waits.
        if (leaderboardsData == null)
        {
            // get leaderboard api
            bool waitingNewResults = true;
            if (LeaderboardsManager.Instance.TimeToNextCompetition() < 2f) // check if if results were updated - then we can use the API's from saved data
            {
                leaderboard leaderboardData = LeaderboardsManager.Instance.GetSavedLeaderboardData();
                if (leaderboardData != null)
                {
                    LeaderboardDataResponse(leaderboardData);
                    waitingNewResults = false;
                }
            }
            if (waitingNewResults)
            {
                OnLeaderboard.Send();
                waitingLeaderboardDataResponse = true;
            }
        }

        bool failed = false;
        float requestTime = TimeManager.time;
        // Waits up to 10 seconds of TimeManager time. On timeout failed is set and the whole build
        // block is skipped, so the content hidden above stays hidden and only the spinner stops
        // when fillingScroller clears at the end.
        while (waitingLeaderboardDataResponse)
        {
            if (TimeManager.time - requestTime > 10f)
            {
                waitingLeaderboardDataResponse = false;
                failed = true;
                break;
            }
            yield return (new WaitForEndOfFrame());
        }

        // wait for friends?
        if (leaderboardCategory == LeaderboardCategories.Friends)
        {
            while (FriendsManager.Instance.UserFriends == null)
            {
                yield return (new WaitForEndOfFrame());
            }
        }

        if (!failed)
        {
            if (!BtInfo.interactable)
			{
				BtInfo.interactable = true;
			}

            // check for not played:
            bool notPlayed = false;
            bool showNoResults = false;
            bool notPlayedShowInviteFriendsBtn = false;
            bool notPlayedShowFriendsToChallenge = false;

            var cc = 0;
            var entries = new List<leaderboard_entry>();
            var userEntries = new List<leaderboard_entry>();

            // The league in the server data takes precedence, and the League prize table is
            // rebuilt for it.
            if (leaderboardsData.league != UserLeagueIdx)
            {
                UserLeagueIdx = leaderboardsData.league; // leaderboard data has different league than we currently have
                if (leaderboardCategory == LeaderboardCategories.League)
                {
                    // update prizes
                    SetupPrizesSection();
                }
            }

            if (leaderboardCategory == LeaderboardCategories.Country)
            {
                CountryFlag.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(leaderboardsData.country);
            }
            else if (leaderboardCategory == LeaderboardCategories.League)
            {
                UpdateLeagues((int)UserLeagueIdx);
            }

            if (leaderboardCategory == LeaderboardCategories.League)
            {
                entries = leaderboardsData.top_league_leaderboard;
                userEntries = leaderboardsData.user_league_leaderboard;
            }
            else if (leaderboardCategory == LeaderboardCategories.Country)
            {
                entries = leaderboardsData.top_country_leaderboard;
                userEntries = leaderboardsData.user_country_leaderboard;
            }
            else if (leaderboardCategory == LeaderboardCategories.World)
            {
                entries = leaderboardsData.top_world_leaderboard;
                userEntries = leaderboardsData.user_world_leaderboard;
            }
            else if (leaderboardCategory == LeaderboardCategories.Friends)
            {
                entries = leaderboardsData.top_friends_leaderboard;
                userEntries = leaderboardsData.user_friends_leaderboard;
                // If the server gave no user entry for Friends but the player appears in the top
                // list, those matching entries become the user entries.
                if (userEntries.Count == 0 && entries.Count > 0)
                {
                    for (int i = 0; i < entries.Count; i++)
                    {
                        if (entries[i].user_id == PlayerData.Instance.Id)
                        {
                            userEntries.Add(entries[i]);
                        }
                    }
                }
            }

            scrollerEntries = entries;
            showNoResults = (userEntries.Count == 0);
            // With no user entry the no-results panel is shown; the Friends logic below can also
            // set it.
            notPlayed = (userEntries.Count == 0);

            // add friends only
            if (leaderboardCategory == LeaderboardCategories.Friends)
            {
                var friendsScrollerEntries = new List<leaderboard_entry>();
                Dictionary<string, leaderboard_entry> digestedFriendsEntries = new Dictionary<string, leaderboard_entry>();

                // this can only happen if I'm the first person to be already on this leaderboard so we check this before
                if (entries.Count == 1 && entries[0].user_id == PlayerData.Instance.Id)
                {
                    entries = new List<leaderboard_entry>();
                    userEntries = new List<leaderboard_entry>();
                }

                // Stays true when no entry belongs to anyone but the player, including an empty
                // list.
                bool notPlayedYet = true;

                for (var i = 0; i < entries.Count; i++)
                {
                    var e = entries[i];
                    friendsScrollerEntries.Add(e);
                    if (e.user_id != PlayerData.Instance.Id)
                    {
                        notPlayedYet = false;
                    }
                    // Keyed by user_id, so the friends loop below can skip friends who already
                    // have a result.
                    if (!digestedFriendsEntries.ContainsKey(e.user_id))
                    {
                        digestedFriendsEntries.Add(e.user_id, e);
                    }
                }

                var friendInfos = FriendsManager.Instance.AllFriends;
                var howManyFriends = friendInfos.Count;

                // When no friend has a result, the text offers an invite button if the player has
                // no friends, or a challenge prompt otherwise.
                if (notPlayedYet)
                {
                    entries = new List<leaderboard_entry>();
                    if (howManyFriends == 0)
                    {
                        notPlayedShowInviteFriendsBtn = true;
                    }
                    else
                    {
                        notPlayedShowFriendsToChallenge = true;
                    }
                    showNoResults = true;
                }
                

                // Each friend without a result is appended as a rank 0 placeholder. The lookup id
                // falls back to the Facebook id when the core id is empty.
                for (var i = 0; i < howManyFriends; i++)
                {
                    FriendData friendInfo = friendInfos[i];

                    var id = (friendInfo.CoreDetails.Id != string.Empty) ? friendInfo.CoreDetails.Id : friendInfo.StatusDetails.FacebookId;

                    if ((!digestedFriendsEntries.ContainsKey(id)))
                    {
                        // need to add a not played
                        var fakeEntry = FriendInfoToLeaderboardEntry(friendInfos[i]);
                        friendsScrollerEntries.Add(fakeEntry);
                        digestedFriendsEntries.Add(id, fakeEntry);
                    }
                }

                this.scrollerEntries = friendsScrollerEntries;
            }

            var howMany = scrollerEntries.Count;
            var howManyChild = ScrollerController.ItemsPoolSize();
            
            // Pool size is the truncated visible count plus scrollerPlus above and below. The loop
            // runs over the larger of pool size and entry count, creating rows only for pool slots
            // the scroller does not already hold, and records where the player's entry sits.
            howManyItemsOnScroller = ((int)howManyItemsOnScreen) + scrollerPlus + scrollerPlus;
            var tot = Mathf.Max(howManyItemsOnScroller, howMany);

            var itemsCount = 0;
            for (var i = 0; i < tot; i++)
            {
                itemsCount++;

                if (i < howManyItemsOnScroller)
                {
                    if (i < howManyChild)
                    {
                        cc++;
                    }
                    else
                    {
                        var go = Instantiate(LeaderboardItemPrefab, ScrollerController.transform.localPosition, Quaternion.identity);
                        go.name = "item" + itemsCount;
                        go.transform.SetParent(ScrollerContentTransform, false);
                        var rt = go.GetComponent<RectTransform>();
                        rt.anchoredPosition = new Vector2();
                        rt.localScale = Vector3.one;
                        rt.sizeDelta = new Vector2(rt.sizeDelta.x, ScrollerController.itemSize);
                        cc++;
                    }
                }

                if (i < howMany)
                {
                	var leaderboardEntry = scrollerEntries[i];

                    // is the current player??
                    if (leaderboardEntry.user_id == PlayerData.Instance.Id || leaderboardEntry.facebook_id == PlayerData.Instance.Id)
                    {
                        playerLeaderboardItemOnScrollerIdx = i;
                    }
                }

                // cc counts only pool slots, so after every four slots the loop yields a frame to
                // spread the work. Past the pool size cc stops growing, and no yield happens on
                // the last entry.
                if (i < howMany - 1 && cc > 3)
                {
                    yield return new WaitForEndOfFrame();
                    cc = 0;
                }
            }

            // Detaches the scroller's existing children whose index is at or beyond the entry
            // count: with 16 children and 3 entries, children 15 down to 3 go.
            for (var i = (howManyChild - 1); i >= howMany; i--)
            {
                ScrollerController.DeattachChild(i);
            }

            // The pinned player rows are created only on the first fill and reused afterwards. The
            // bottom holder is raised half a row and the top holder lowered half a row, each one
            // row tall.
            if (playerLeaderboardItemBottom == null)
            {
                var go = Instantiate(LeaderboardItemPrefab, PlayerLeaderboardItemParent.position, PlayerLeaderboardItemParent.rotation);
                go.name = "player_item";
                go.transform.SetParent(PlayerLeaderboardItemParent, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                playerLeaderboardItemBottom = go.GetComponent<UILeaderboardItem>();
                var rt = go.GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, ScrollerController.itemSize);
                go.transform.SetAsLastSibling();
                var rt2 = PlayerLeaderboardItemParent.GetComponent<RectTransform>();
                rt2.anchoredPosition = new Vector2(rt2.anchoredPosition.x, ScrollerController.itemSize * 0.5f);
                rt2.sizeDelta = new Vector2(rt2.sizeDelta.x, ScrollerController.itemSize);

                go = Instantiate(LeaderboardItemPrefab, PlayerLeaderboardItemTopParent.position, PlayerLeaderboardItemTopParent.rotation);
                go.name = "player_item_top";
                go.transform.SetParent(PlayerLeaderboardItemTopParent, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                playerLeaderboardItemTop = go.GetComponent<UILeaderboardItem>();
                rt = go.GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, ScrollerController.itemSize);
                go.transform.SetAsLastSibling();
                rt2 = PlayerLeaderboardItemTopParent.GetComponent<RectTransform>();
                rt2.anchoredPosition = new Vector2(rt2.anchoredPosition.x, -ScrollerController.itemSize * 0.5f);
                rt2.sizeDelta = new Vector2(rt2.sizeDelta.x, ScrollerController.itemSize);
            }

            // The no-results state uses a deeper top inset (-338.825) than the normal list
            // (-263.825).
            if (showNoResults)
            {
                NoResultsGo.SetActive(true);
                if (notPlayedShowInviteFriendsBtn)
                {
                    TfNoResults.text = notPlayed ? LocalizationManager.Instance.GetLocaleString("ranking_no_results_invite_friends_not_won") : LocalizationManager.Instance.GetLocaleString("ranking_no_results_invite_friends_not_won");
                    BtInviteFriends.gameObject.SetActive(true);
                    TfInviteFriendsBtnLabel.text = LocalizationManager.Instance.GetLocaleString("friends_invite_propose_title");
                }
                else if (notPlayedShowFriendsToChallenge)
                {
                    TfNoResults.text = notPlayed ? LocalizationManager.Instance.GetLocaleString("ranking_no_results_challenge_friends_not_won") : LocalizationManager.Instance.GetLocaleString("ranking_no_results_challenge_friends");
                }
                else
                {
                    TfNoResults.text = LocalizationManager.Instance.GetLocaleString("ranking_no_results");
                }
                scrollerRootRectTransform.offsetMax = new Vector2(scrollerRootRectTransform.offsetMax.x, -338.825f);
            }
            else
            {
                NoResultsGo.SetActive(false);
                scrollerRootRectTransform.offsetMax = new Vector2(scrollerRootRectTransform.offsetMax.x, -263.825f);
            }

            // set up
            if (userEntries.Count > 0)
            {
                playerLeaderboardItemBottom.SetData(userEntries[0], leaderboardCategory == LeaderboardCategories.Friends);
                playerLeaderboardItemTop.SetData(userEntries[0], (leaderboardCategory == LeaderboardCategories.Friends));
                PlayerLeaderboardItemParent.gameObject.SetActive(true);
            }

            // Recomputed because the inset above may have changed the scroller's height.
            SetupScrollerControllerOffset();

            ScrollerController.Init(howMany);

            if (itemsCount > 0)
            {
                // Drag runs from -0.45 to the entry count minus the visible rows plus 1.45, and
                // never below 0.45. With 25 entries and 5.96 visible rows the limit is 20.49; with
                // 3 entries it clamps to 0.45.
                ScrollerController.SetupMinMaxDragIdx(-0.45f, Mathf.Max(0.45f, howMany - howManyItemsOnScreenFloat + 1f + 0.45f));
                // Cleared before the position is restored, since Signal_OnActualItemChanged
                // ignores calls while this flag is set.
                fillingScroller = false;

                ScrollerController.SetScrollActualItemIdx(lastSavedScrollerItemIdx < howMany ? lastSavedScrollerItemIdx : 0);
            }

            ScrollerController.snappingOn = true;
            ScrollerController.disactivateItemsOutOfScroll = disactivateItemsOutOfScroll;

            // The scrollbar is reattached one frame after Init. A frame later the current index is
            // applied again and the list becomes visible.
            yield return new WaitForEndOfFrame();

            ScrollerController.GetComponent<ScrollRect>().verticalScrollbar = scrollbar;
            scrollbar.enabled = true;

            yield return new WaitForEndOfFrame();
            ScrollerController.SetScrollActualItemIdx(ScrollerController.GetActualItemIdx());
            ScrollerController.scrollerContent.SetActive(true);
        }

        // Reached on success and on timeout alike, so the spinner and the scroll handlers are
        // released in both cases.
        fillingScroller = false;
    }

    #endregion

    protected override void Update()
    {
        base.Update();
        // Refreshes the countdown at most once per second. Seconds are truncated to whole seconds,
        // so 3725.9 becomes 1:02:05, and the result replaces the "$" placeholder in the localized
        // text. A negative time clears the text.
        if (TimeManager.time - competitionEndUpdateTimer > 1f)
        {
            competitionEndUpdateTimer = TimeManager.time;

            float secondsLeft = LeaderboardsManager.Instance.TimeToNextCompetition();

            if (secondsLeft >= 0)
            {
                TimeSpan timeSpan = new TimeSpan(0,0,(int)secondsLeft);
                string str = LocalizationManager.Instance.GetLocaleString("ranking_season_ends_in");
                string tStr = GameManager.Instance.GetTimeString(timeSpan);
                str = str.Replace("$", tStr);
                TfCompetitionEnd.text = str;
            }
            else
            {
                TfCompetitionEnd.text = string.Empty;
            }
        }
        
        // The pinned rows are positioned only when no fill is rebuilding the list.
        if (!fillingScroller)
        {
            CheckSnappedPlayerItems();
        }

        if (fillingScroller)
        {
            if (!LoadingFillScroller.activeInHierarchy)
            {
                LoadingFillScroller.SetActive(true);
            }
            // The spinner turns 150 degrees per second of the master time source while a fill
            // runs.
            LoadingFillScroller.transform.Rotate(-Vector3.forward, TimeManager.Instance.MasterSource.DeltaTime*150, Space.Self);
        }
        else if (LoadingFillScroller.activeInHierarchy)
        {
            LoadingFillScroller.SetActive(false);
        }

        // The scrollbar fades in only while the scroller moves and the scrollbar is enabled, which
        // it is only after a successful fill, and fades out otherwise.
        var hideScroller = !(ScrollerController.IsMoving && scrollbar.enabled);

        if (hideScroller)
        {
            if (scrollbarCanvasGroup.alpha >= 0)
            {
                scrollbarCanvasGroup.alpha -= alphaSpeed * Time.deltaTime;
            }
        }
        else
        {
            if (scrollbarCanvasGroup.alpha <= 1)
            {
                scrollbarCanvasGroup.alpha += alphaSpeed * Time.deltaTime;
            }
        }
    }
}
