/*
 * Drives a popup where the player picks friends to send gifts to or to request gifts from. Setup
 * picks the mode, resets the search and the selection, and starts FillScrollerCoroutine. That
 * coroutine waits for loading, then filters and sorts friends. It records a default check per
 * friend id in savedFriendInviteDictionary and pairs visible friends into two-per-row FriendCouple
 * entries for scrollerContent. SetupScrollerObject draws rows from that dictionary, while the
 * checkbox and select-all handlers write back into it. Signal_OnSendRequestRelease gathers the
 * checked ids, registers as a GolfGifts flow listener and sends; the flow callbacks lock and
 * unlock the UI, refill the list and unregister.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

// ------------------------------------------------
// CLASS FOR SEND AND RECEIVE REQUEST GIFTS POPUP
// ------------------------------------------------
public class UIGiftPopup : UIPopup, GolfGifts.FlowEventsListener
{
    #region UNITY_INSPECTOR_FIELDS

    // -------------------- gifts popup fields --------------------

    [SerializeField] private Text TfTitleSend;
    [SerializeField] private Text TfTitleRequest;

    [SerializeField] private Button btSend;
    [SerializeField] private GameObject btSendActiveBg;
    [SerializeField] private GameObject btSendInactiveBg;
    [SerializeField] private Text tfSendBtnLabel;

    [SerializeField] private Button btRequest;
    [SerializeField] private GameObject btRequestActiveBg;
    [SerializeField] private GameObject btRequestInactiveBg;
    [SerializeField] private Text tfRequestBtnLabel;

    [SerializeField] private Button btInvite;
    [SerializeField] private Text tfInviteFriendsBtnLabel;

    [SerializeField] private GameObject noResultsGo;
    [SerializeField] private Text tfNoResults;

    [SerializeField] private Scrollbar scrollBar;
    [SerializeField] private ScrollerController scrollerController;

    [SerializeField] private SendGiftsPanelScrollerContent scrollerContent;
    [SerializeField] private GameObject loadingFillScroller;

    [SerializeField] private CanvasGroup scrollbarCanvasGroup;
    /// <summary>
    /// Rate of the scrollbar fade in Update, in alpha per second; at 5, a full fade from 1 to 0
    /// takes about 0.2 seconds.
    /// </summary>
    private const float alphaSpeed = 5f;

    // -------------------- Search fields --------------------

    [SerializeField] private Text tfSearch;
    [SerializeField] private GameObject clearSearchGo;

    [SerializeField] private GameObject focusOnSearchGo;
    [SerializeField] private Button btGiveFocusToInputSearch;

    [SerializeField] private InputField searchInputField;

    [SerializeField] private GameObject lensGO;

    // -------------------- Select all fields --------------------

    [SerializeField] private UIToggleGameObjectSwapper selectAllCheck;
    [SerializeField] private GameObject selectAllDisabled;
    [SerializeField] private Text tfSelectAll;

    #endregion // UNITY_INSPECTOR_FIELDS

    // ------------------------------------------------
    // PRIVATE FIELDS
    // ------------------------------------------------

    private bool IsSend;

    /// <summary>
    /// Trimmed search text used by the last fill; Update compares the trimmed input against it
    /// every frame to spot a change.
    /// </summary>
    private string searchStr = string.Empty;
    /// <summary>
    /// True while tfSearch shows the placeholder, so Update swaps the label and the focus objects
    /// only once per focus change rather than every frame.
    /// </summary>
    private bool searchStrSetToDefault = false;
    private int spriteCacheSizeBackup;   // im using the temporary cache for the scroller sprites
    private int spriteCacheSizeTemp;     // scrolling the scroller checks the number of friends to invite and may change the cache size temporary
    /// <summary>
    /// Keyed by friend id, and filled only for friends in the same data center. It survives refills
    /// caused by search, so checks are kept while filtering, and is replaced only in Setup. Friends
    /// without an entry show unchecked and their check changes are not stored.
    /// </summary>
    private Dictionary<string, boolWrap> savedFriendInviteDictionary; // holds what items were selected in the scroller
    private bool selectItemsWithLimit = true; // is true in the first UIGiftPopup.FillScroller() where we select items from scratch, therefore, the limit applies

    // holds the data of each row. By row, I mean 2 couples: a row has FriendInviteItem1 and FriendInviteItem2 (when the number or friends to invite is odd, FriendInviteItem2 will change to hidden)
    private List<UIGiftPopup.FriendCouple> scrollerEntries;
    private List<string> recipientsUserIds = new List<string>();
    private List<UIFriendData> friendsInScroller = new List<UIFriendData>();
    /// <summary>
    /// Non-null only while a fill is running; the search-focus and clear handlers ignore clicks
    /// until it is null again.
    /// </summary>
    private Coroutine fillScrollerCoroutine;

    // ------------------------------------------------
    // PRIVATE METHODS
    // ------------------------------------------------

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        // Subscribed here and removed in InvokeHideEnd, so repeated shows do not stack handlers.
        scrollerContent.OnSetupItem += SetupScrollerObject;
        // Taken before any fill can enlarge the temporary cache, so hiding can restore it.
        spriteCacheSizeBackup = SpriteCacheManager.Instance.GetCacheSize(SpriteCacheManager.TEMPORARY_CATEGORY);
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        scrollerContent.OnSetupItem -= SetupScrollerObject;
        // Also removed here in case the popup hides while a gift flow is still registered.
        GolfGifts.Instance.FlowEvents.RemoveListener(this);
        if (spriteCacheSizeTemp == SpriteCacheManager.Instance.GetCacheSize(SpriteCacheManager.TEMPORARY_CATEGORY) && spriteCacheSizeTemp > 0 ) // just in case in the future the temporary cache gets changed somewhere else
        {
            // If other code set a different size since this popup's fill, that size is left as it
            // is.
            SpriteCacheManager.Instance.SetCacheSize(SpriteCacheManager.TEMPORARY_CATEGORY, spriteCacheSizeBackup);
        }

        // Stops a pending fill so it cannot touch the scroller after the popup is hidden.
        StopFillScrollerCoroutine();
    }

    public override void OnBackButton()
    {
        // Back is ignored while the input-blocking popup is up, which LockUI shows during a gift
        // flow.
        if(UIManager.Instance.IsActiveInScene<UIInputBlockingPopup>())
            return;
        
        Signal_OnCloseRelease();
    }

    /// <summary>
    /// True when at least one friend in AllFriends passes CanSendGiftToUser; it ignores the current
    /// mode, search and selection.
    /// </summary>
    public bool AreThereFriendsToSendCoins
    {
        get
        {
            var allFriends = FriendsManager.Instance.AllFriends;

            var numSendableFriends = 0;
            for (var i = 0; i < allFriends.Count; i++)
            {
                var friend = allFriends[i];
                if (GolfGifts.Instance.CanSendGiftToUser(friend.CoreDetails.Id))
                {
                    numSendableFriends++;
                }
            }

            return numSendableFriends > 0;
        }
    }

    /// <summary>
    /// Refreshes buttons and select-all from the dictionary. With no rows, including a search that
    /// matches nobody, the send and request buttons hide and invite shows. Otherwise the mode's
    /// button is enabled if any entry is checked, even one hidden by the search.
    /// </summary>
    private void CheckSelectAllStatus()
    {
        // Configured cap on selected friends, with 50 passed as the fallback value.
        int inviteFriendsLimit = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("inviteFriendsLimit", 50);

        if (scrollerEntries.Count == 0)
        {
            selectAllCheck.SetToggle(false);
            selectAllDisabled.SetActive(true);
            tfSelectAll.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            btSend.gameObject.SetActive(false);
            btRequest.gameObject.SetActive(false);
            btInvite.gameObject.SetActive(true);
        }
        else
        {
            selectAllDisabled.SetActive(false);
            tfSelectAll.color = Color.white;

            bool allSelected = true;
            bool atLeastOneSelected = false;
            int totSelected = 0;
            foreach (var pair in savedFriendInviteDictionary)
            {
                if (pair.Value.value == true)
                {
                    atLeastOneSelected = true;
                    totSelected++;
                }
                else
                {
                    allSelected = false;
                }
            }

            btSend.gameObject.SetActive(IsSend);
            btRequest.gameObject.SetActive(!IsSend);
            btInvite.gameObject.SetActive(false);

            btSend.interactable = atLeastOneSelected;
            btSendActiveBg.SetActive(btSend.interactable);
            btSendInactiveBg.SetActive(!btSend.interactable);

            btRequest.interactable = atLeastOneSelected;
            btRequestActiveBg.SetActive(btRequest.interactable);
            btRequestInactiveBg.SetActive(!btRequest.interactable);

            // With limit 50 and 60 entries of which 50 are checked, the box shows on, because a
            // select-all could not check more.
            selectAllCheck.IsOn = allSelected || (totSelected >= inviteFriendsLimit); // synch with select all checkbox
        }
    }

    /// <summary>
    /// Stores one friend's check, then refreshes the buttons; ids with no dictionary entry are
    /// skipped, but the refresh still runs.
    /// </summary>
    public void OnFriendCheckChanged(UIFriendData uiFriendData, bool value)
    {
        if (savedFriendInviteDictionary.ContainsKey(uiFriendData.friendData.CoreDetails.Id))
        {
            savedFriendInviteDictionary[uiFriendData.friendData.CoreDetails.Id].value = value;
        }

        CheckSelectAllStatus();
    }

    /// <summary>
    /// Must run on each open before anything reads scrollerEntries or the dictionary, since it
    /// creates the selection state and starts the first fill.
    /// </summary>
    public void Setup(bool IsSend)
    {
        this.IsSend = IsSend;

        // Initialize labels
        TfTitleSend.gameObject.SetActive(IsSend);
        btSend.gameObject.SetActive(IsSend);
        TfTitleRequest.gameObject.SetActive(!IsSend);
        btRequest.gameObject.SetActive(!IsSend);

        TfTitleSend.text = LocalizationManager.Instance.GetLocaleString("gifting_send_gifts_btn_label");
        TfTitleRequest.text = LocalizationManager.Instance.GetLocaleString("gifting_request_gifts_btn_title");

        searchStr = string.Empty;
        searchInputField.text = string.Empty;
        tfSearch.text = LocalizationManager.Instance.GetLocaleString("friends_search");
        searchStrSetToDefault = true;
        focusOnSearchGo.SetActive(false);
        btGiveFocusToInputSearch.gameObject.SetActive(true);

        tfSelectAll.text = LocalizationManager.Instance.GetLocaleString("select_all");
        tfSendBtnLabel.text = LocalizationManager.Instance.GetLocaleString("gifting_send");
        tfRequestBtnLabel.text = LocalizationManager.Instance.GetLocaleString("gifting_request");
        tfInviteFriendsBtnLabel.text = LocalizationManager.Instance.GetLocaleString("friends_invite_propose_title");

        selectAllCheck.IsOn = true; // we have to initialize a boolean field that we will use in FillScroller()
        loadingFillScroller.SetActive(false);
        // A fresh dictionary plus selectItemsWithLimit = true makes the next fill pre-check
        // same-data-center friends up to the configured cap.
        savedFriendInviteDictionary = new Dictionary<string, boolWrap>(); // reset select items
        selectItemsWithLimit = true;
        FillScroller();
    }

    public void Signal_OnCloseRelease()
    {
        // Ignored while the popup is animating in or out.
        if (IsAnimating)
            return;

        UIManager.Instance.Hide<UIGiftPopup>();
    }

    public void Signal_OnGiveFocusToInputSearch()
    {
        // Ignored while a fill is running.
        if (fillScrollerCoroutine != null)
            return;

        GameAudioManager.Instance.PlaySound("click");
        // Selecting the field through the event system gives it keyboard focus; Update then swaps
        // the placeholder state.
        searchInputField.OnSelect(new BaseEventData(EventSystem.current));
    }

    private void Signal_OnInputFieldChangeText(string str)
    {
        // Trimming means added leading or trailing spaces do not restart the fill.
        string s = searchInputField.text.Trim();
        if (!searchStr.Equals(s))
        {
            searchStr = s;
            FillScroller();
        }
    }

    public void Signal_OnClearInputSearch()
    {
        if (fillScrollerCoroutine != null)
            return;

        GameAudioManager.Instance.PlaySound("click");
        searchStr = string.Empty;
        searchInputField.text = string.Empty;
        FillScroller();
    }

    private void Signal_OnSelectAllSwitch(bool isOn)
    {
        // Does nothing when the current search shows no rows.
        if (scrollerEntries.Count == 0)
            return;

        int inviteFriendsLimit = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("inviteFriendsLimit", 50);

        int totSelected = 0;
        // State is read from selectAllCheck.IsOn rather than from the argument.
        bool selectAll = selectAllCheck.IsOn;
        foreach (var pair in savedFriendInviteDictionary)
        {
            bool selectFriend = selectAll;
            // Applies the toggle to every entry in the dictionary's enumeration order, up to the
            // cap. For example, with limit 50 and 70 entries, turning it on checks the first 50
            // and unchecks the other 20; turning it off unchecks all.
            if (selectAll && totSelected + 1 > inviteFriendsLimit)
                selectFriend = false;

            if (selectFriend)
                totSelected++;

            pair.Value.value = selectFriend;
        }

        // Buttons follow the toggle directly instead of recounting, as long as the dictionary has
        // entries.
        var atLeastOneSelected = selectAll && savedFriendInviteDictionary.Count > 0;

        btSend.interactable = atLeastOneSelected;
        btSendActiveBg.SetActive(btSend.interactable);
        btSendInactiveBg.SetActive(!btSend.interactable);

        btRequest.interactable = atLeastOneSelected;
        btRequestActiveBg.SetActive(btRequest.interactable);
        btRequestInactiveBg.SetActive(!btRequest.interactable);

        // Pooled rows already on screen are not redrawn by SetupScrollerObject until scrolled, so
        // their checkboxes are updated in place here. Hidden slots are skipped, and friends
        // without an entry show unchecked.
        var couples = scrollerController.ItemsPool();
        var count = couples.Count;
        for (int i = 0; i < count; i++)
        {
            UISendGiftCoupleItem coupleItem = couples[i].GetComponent<UISendGiftCoupleItem>();

            if (coupleItem.FriendInviteItemParent1.activeInHierarchy)
            {
                UIFriendData uIFriendData = coupleItem.FriendInviteItem1.uiFriendData;
                if (uIFriendData.friendData != null)
                {
                    bool value = false;
                    if (savedFriendInviteDictionary.ContainsKey(uIFriendData.friendData.CoreDetails.Id))
                    {
                        value = savedFriendInviteDictionary[uIFriendData.friendData.CoreDetails.Id].value;
                    }

                    coupleItem.FriendInviteItem1.SetCheckActive(value);
                }
            }

            if (coupleItem.FriendInviteItemParent2.activeInHierarchy)
            {
                UIFriendData uIFriendData2 = coupleItem.FriendInviteItem2.uiFriendData;
                if (uIFriendData2.friendData != null)
                {
                    bool value2 = false;
                    if (savedFriendInviteDictionary.ContainsKey(uIFriendData2.friendData.CoreDetails.Id))
                    {
                        value2 = savedFriendInviteDictionary[uIFriendData2.friendData.CoreDetails.Id].value;
                    }

                    coupleItem.FriendInviteItem2.SetCheckActive(value2);
                }
            }
        }
    }

    /// <summary>
    /// Collects checked ids in row order over scrollerEntries only, so checked friends hidden by
    /// the current search are not included. The friend2 null check covers the last row of an odd
    /// count.
    /// </summary>
    public void Signal_OnSendRequestRelease()
    {
        recipientsUserIds.Clear();
        var count = scrollerEntries.Count;
        for (int i = 0; i < count; i++)
        {
            UIGiftPopup.FriendCouple friendCouple = scrollerEntries[i];
            if (savedFriendInviteDictionary.ContainsKey(friendCouple.friend1.friendData.CoreDetails.Id) &&
                savedFriendInviteDictionary[friendCouple.friend1.friendData.CoreDetails.Id].value == true)
            {
                recipientsUserIds.Add(friendCouple.friend1.friendData.CoreDetails.Id);
            }

            if
            (
                friendCouple.friend2.friendData != null 
                && savedFriendInviteDictionary.ContainsKey(friendCouple.friend2.friendData.CoreDetails.Id) 
                && savedFriendInviteDictionary[friendCouple.friend2.friendData.CoreDetails.Id].value == true
            )
            {
                recipientsUserIds.Add(friendCouple.friend2.friendData.CoreDetails.Id);
            }
        }

        if (recipientsUserIds.Count > 0)
        {
            int limit = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("inviteFriendsLimit", 50);
            if (limit > 0)
            {
                // Over the cap, random ids are dropped. For example, 55 ids with limit 50 lose
                // five random ones; a limit of 0 or less applies no cap.
                while (recipientsUserIds.Count > limit)
                {
                    int rnd = Random.Range(0, recipientsUserIds.Count);
                    recipientsUserIds.RemoveAt(rnd);
                }
            }

            // Registered before the call so OnGiftFlowBegin and OnGiftFlowEnd reach this popup;
            // OnGiftFlowEnd unregisters.
            GolfGifts.Instance.FlowEvents.AddListener(this);

            if (IsSend)
            {
                GolfGifts.Instance.SendGifts(recipientsUserIds);
            }
            else
            {
                GolfGifts.Instance.RequestGifts(recipientsUserIds);
            }
        }
    }

    private void LockUI()
    {
        // The blocking popup's presence is what OnBackButton checks.
        UIManager.Instance.Show<UIInputBlockingPopup>();
    }

    private void UnLockUI()
    {
        UIManager.Instance.Hide<UIInputBlockingPopup>();
    }

    public void Signal_OnInviteFriendsRelease()
    {
        GameAudioManager.Instance.PlaySound("click");
        GolfFacebook.Instance.InviteFriends();
    }

    // ------------------------------------------------
    // SCROLLER
    // ------------------------------------------------

    private void SetupScrollerObject(GameObject go, int index)
    {
        // Called through scrollerContent.OnSetupItem with a pooled row and its index into
        // scrollerEntries; each check comes from the dictionary and defaults to false.
        UISendGiftCoupleItem component = go.GetComponent<UISendGiftCoupleItem>();
        FriendCouple couple = scrollerEntries[index];
        bool value = false;
        if (savedFriendInviteDictionary.ContainsKey(couple.friend1.friendData.CoreDetails.Id))
        {
            value = savedFriendInviteDictionary[couple.friend1.friendData.CoreDetails.Id].value;
        }

        component.FriendInviteItem1.Setup(couple.friend1, value);
        // friend2 is null only in the last row of an odd count, so the second slot is hidden
        // there.
        if (couple.friend2.friendData != null)
        {
            component.FriendInviteItemParent2.SetActive(true);
            value = false;
            if (savedFriendInviteDictionary.ContainsKey(couple.friend2.friendData.CoreDetails.Id))
            {
                value = savedFriendInviteDictionary[couple.friend2.friendData.CoreDetails.Id].value;
            }

            component.FriendInviteItem2.Setup(couple.friend2, value);
        }
        else
        {
            component.FriendInviteItemParent2.SetActive(false);
        }
    }

    // ------------------------------------------------
    // FILL SCROLLER
    // ------------------------------------------------

    private List<FriendData> SortFriendsList(List<FriendData> friends)
    {
        // Same-data-center friends sort first (key 0 before 1), then by display name; OrderBy and
        // ThenBy are stable.
        return friends
            .OrderBy(o => o.StatusDetails.IsInSameDataCenter ? 0f : 1f)
            .ThenBy(o => o.CoreDetails.DisplayName)
            .ToList();
    }

    private void FillScroller()
    {
        // Stopping first keeps at most one fill running; each search change restarts the fill from
        // scratch.
        StopFillScrollerCoroutine();
        fillScrollerCoroutine = StartCoroutine(FillScrollerCoroutine());
    }

    private void StopFillScrollerCoroutine()
    {
        if (fillScrollerCoroutine != null)
        {
            // The content's own fill coroutine is stopped as well, not only this one.
            scrollerContent.StopFillScrollerCoroutine();
            StopCoroutine(fillScrollerCoroutine);
            fillScrollerCoroutine = null;
        }
    }

    private IEnumerator FillScrollerCoroutine()
    {
        // Hides the list and invite button and shows the spinner until the fill ends.
        btInvite.gameObject.SetActive(false);
        loadingFillScroller.SetActive(true);
        noResultsGo.SetActive(false);
        scrollerController.scrollerContent.SetActive(false);
        scrollBar.gameObject.SetActive(false);

        // One frame always passes before the loading checks.
        yield return null;

        // wait for stuff to load
        while (IsAnimating)
        {
            yield return null;
        }

        // Waits while the friends request or the pending app-request query is still in progress.
        while (OnGetFriends.IsWaitingForResponse || GolfFacebook.Instance.IsAskingForPendingApprequests)
        {
            yield return null;
        }

        // at this point all friends are loaded

        // ------------------------
        // sort list
        // ------------------------
        
        bool searchStringIsEmpty = string.IsNullOrEmpty(searchStr);
        // Because of the sort, the capped pre-selection checks same-data-center friends in name
        // order.
        List<FriendData> friendsList = SortFriendsList(FriendsManager.Instance.AllFriends);
        friendsInScroller.Clear();

        int totSelected = 0;
        int selectLimit = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("inviteFriendsLimit", 50);

        int numFriends = friendsList.Count;
        for (int i = 0; i < numFriends; i++)
        {
            FriendData friend = friendsList[i];
            // Eligibility depends on the mode: can send a gift, or can send a gift request.
            if (
                (IsSend && GolfGifts.Instance.CanSendGiftToUser(friend.CoreDetails.Id))
                || (!IsSend && GolfGifts.Instance.CanSendGiftRequestToUser(friend.CoreDetails.Id))
            )
            {
                bool addToSave = false;
                // filter by data center
                if (friend.StatusDetails.IsInSameDataCenter)
                {
                    // On the first fill after Setup the cap applies. With limit 50 and 80 eligible
                    // same-data-center friends, the first 50 are checked and 30 are not. Later
                    // fills skip the cap, so newly appearing friends start checked.
                    if (!selectItemsWithLimit || (selectItemsWithLimit && totSelected + 1 <= selectLimit))
                    {
                        addToSave = true;
                        totSelected++;
                    }
                        
                    // Existing entries are never overwritten, which keeps the user's checks across
                    // refills.
                    if (!savedFriendInviteDictionary.ContainsKey(friend.CoreDetails.Id))
                    {
                        savedFriendInviteDictionary.Add(friend.CoreDetails.Id, new boolWrap());
                        savedFriendInviteDictionary[friend.CoreDetails.Id].value = addToSave;
                    }
                }

                // The search filter runs after the dictionary update, so friends hidden by the
                // search still get entries; other-data-center friends are listed but get none.
                if (searchStringIsEmpty || friend.CoreDetails.DisplayNameContains(searchStr))
                {
                    friendsInScroller.Add(new UIFriendData { friendData = friend });
                }
            }
        }

        int numInvitableFriends = 0;
     
        int howMany = friendsInScroller.Count;
        // Row count rounds up: 7 friends give ceil(3.5) = 4 rows, the last with one friend.
        int totCouples = Mathf.CeilToInt(howMany * 0.5f);

        // ----------------------------------------------------
        // temporary set the temporary cache large enough to cache sprites without allocating memory
        if (spriteCacheSizeBackup > 0)
        {
            // With numInvitableFriends still 0, this is max(min(250, numFriends), backup). For
            // example, 300 friends with backup 100 give 250, and 40 friends with backup 100 give
            // 100.
            spriteCacheSizeTemp = Mathf.Max(Mathf.Min(250,numInvitableFriends + numFriends ), spriteCacheSizeBackup); // if a scroller entry shows the same index twice while scrolling, therefore, not fully destroying and recreating again, its ideal if the sprites handled by images are cached
            SpriteCacheManager.Instance.SetCacheSize(SpriteCacheManager.TEMPORARY_CATEGORY, spriteCacheSizeTemp);
        }

        // ----------------------------------------------------
        // fill scroller with entry couples
        if (scrollerEntries == null)
        {
            scrollerEntries = new List<FriendCouple>();
        }
        else
        {
            scrollerEntries.Clear();
        }

        for (int i = 0; i < howMany; i++)
        {
            if (i % 2 == 0) // only fill on even, because in coupled items, couple1 shows item i and couple2 shows item (i + 1)
            {
                UIGiftPopup.FriendCouple friendCouple = new UIGiftPopup.FriendCouple();
                friendCouple.friend1 = friendsInScroller[i];
                if (i + 1 < howMany)
                {
                    friendCouple.friend2 = friendsInScroller[i + 1];
                }
                scrollerEntries.Add(friendCouple);
            }
        }
        
        // Rows are handed over starting at index 0; SetupScrollerObject draws each one as the
        // content fills.
        scrollerContent.FillScroller(scrollerEntries, 0);

        // wait until scroller fill is complete
        while (scrollerContent.FillingScroller)
        {
            yield return null;
        }

        loadingFillScroller.SetActive(false);

        // ----------------------
        // if possible set one item selected
        // ----------------------

        CheckSelectAllStatus();

        if(selectItemsWithLimit) // after first time it should be false
        {
            selectAllCheck.IsOn = true;
            selectItemsWithLimit = false;
        }

        // Empty results show the mode's empty message when the search is empty; otherwise they
        // show the no-friends-found message.
        noResultsGo.SetActive(howMany == 0);
        if (noResultsGo.activeSelf)
        {
            if (numInvitableFriends + friendsList.Count == 0 || searchStr == string.Empty)
            {
                tfNoResults.text = IsSend
                    ? LocalizationManager.Instance.GetLocaleString("gifting_send_empty")
                    : LocalizationManager.Instance.GetLocaleString("gifting_request_empty");
            }
            else
            {
                tfNoResults.text = LocalizationManager.Instance.GetLocaleString("gifting_no_friends_found");
            }
        }

        // Drag range is in rows. For example, 10 rows with 4 on screen give a max of 10 - 4 + 1 +
        // 0.45 = 7.45; a short list keeps the 0.45 floor.
        scrollerController.SetupMinMaxDragIdx(-0.45f, Mathf.Max(0.45f, totCouples - (int)scrollerContent.HowManyItemsOnScreen + 1 + 0.45f));
        // The scrollbar shows only when there are more rows than fit on screen.
        scrollBar.gameObject.SetActive(scrollerContent.HowManyItemsOnScreen < totCouples);

        // Cleared last so the search handlers accept clicks again.
        fillScrollerCoroutine = null;
    }

    protected override void Update()
    {
        if (loadingFillScroller.activeInHierarchy)
        {
            // Spins the loading icon at 150 degrees per second of master time.
            loadingFillScroller.transform.Rotate(-Vector3.forward, TimeManager.Instance.MasterSource.DeltaTime * 150f, Space.Self);
        }

        // The search is polled every frame, so each frame where the trimmed text changes restarts
        // the fill.
        if (searchInputField.text.Trim() != searchStr)
        {
            Signal_OnInputFieldChangeText(searchInputField.text);
        }
        clearSearchGo.SetActive(searchStr != string.Empty);
        lensGO.SetActive(searchStr == string.Empty);

        // ------------------
        if (searchInputField.isFocused)
        {
            // Placeholder cleared once when focus arrives and restored once when it leaves.
            if (searchStrSetToDefault)
            {
                tfSearch.text = string.Empty;
                searchStrSetToDefault = false;
                focusOnSearchGo.SetActive(true);
                btGiveFocusToInputSearch.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!searchStrSetToDefault)
            {
                tfSearch.text = LocalizationManager.Instance.GetLocaleString("friends_search");
                searchStrSetToDefault = true;
                focusOnSearchGo.SetActive(false);
                btGiveFocusToInputSearch.gameObject.SetActive(true);
            }
        }

        if (scrollerController.gameObject.activeInHierarchy)
        {
            bool isMoving = scrollerController.IsMoving;
            // Fades the scrollbar in while the scroller moves and out while it is still, at
            // alphaSpeed per second.
            if (!isMoving)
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

    void GolfGifts.FlowEventsListener.OnGiftFlowBegin(GiftsManager.Flow flow)
    {
        // Blocks input for the whole flow; the end callback unblocks.
        LockUI();
    }

    void GolfGifts.FlowEventsListener.OnGiftFlowEnd(GiftsManager.Flow flow, bool success)
    {
        // On success, the search is cleared and select-all is clicked. The list is refilled either
        // way, and the listener added in Signal_OnSendRequestRelease is removed.
        UnLockUI();

        if (success)
        {
            searchStr = string.Empty;
            searchInputField.text = string.Empty;
            selectAllCheck.OnToggleClick();
        }

        FillScroller();

        GolfGifts.Instance.FlowEvents.RemoveListener(this);
    }

    // Helpers:
    private class boolWrap
    {
        /// <summary>
        /// A reference holder, so a check can be changed through the stored object, as
        /// Signal_OnSelectAllSwitch does while enumerating, without reassigning dictionary entries.
        /// </summary>
        public bool value;
    }

    /// <summary>
    /// One scroller row holding up to two friends.
    /// </summary>
    public class FriendCouple
    {
        public UIFriendData friend1;
        public UIFriendData friend2;
    }
}
