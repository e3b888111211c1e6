/*
 * Tracks how many boxes of each product id the player holds, and turns the server's lists of won
 * items into BoxItem entries while crediting them to player data. It also drives the timed-box
 * slots and their shared countdown. InitTimedBoxes rebuilds the slots, and each Send... request
 * gets its reply through the matching Received... method. Those replies work on shared references.
 * SendStartTimedBoxRequest must set currentOpeningTimedBox before its reply arrives, and the
 * caller must set currentSelectedTimedBox before an open reply arrives. Update counts the timer
 * down, and slot changes are announced through OnTimedBoxStateChanged.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Client-side view of one timed box. slotId is 0-based, while the server numbers its slots from 1.
/// </summary>
public class TimedBox
{
    public int timeMax;
    /// <summary>
    /// Member names must match the server status names exactly, because they are parsed from
    /// status.ToString().
    /// </summary>
    public enum TimedBoxState
    {
        collected,
        locked,
        waiting,
        ready
    }
    public TimedBoxState state;
    public TimedBoxConfig timedBoxConfig;
    public int slotId;
    /// <summary>
    /// Holds the server's expiration time and seconds remaining, cast to int, for waiting boxes.
    /// </summary>
    public int expirationTimeReceived;
    public int remainingTimeReceived;
}


public class BoxesManager : Manager<BoxesManager>
{
    public static bool LogsEnabled = false;
    public static bool AreTimedBoxesEnabled = true;

    private UIOpenBoxPage openBoxPage;

    private TimedBox lastTimedBoxWon;

    public LayerMask CardsUIBtnsLayerMask;

    /// <summary>
    /// Maps box product id to owned count, rebuilt whole on each successful open-box response.
    /// </summary>
    Dictionary<int, int> boxes = new Dictionary<int, int>();

    private bool whouldWonTimedBox = false;
    private bool haveWonTimedBox = false;
    /// <summary>
    /// The waiting box whose timer is being tracked. getCurrentOpeningTimedBox refills it on
    /// demand.
    /// </summary>
    private TimedBox currentOpeningTimedBox = null;
    private TimedBox currentTimedBoxReady = null;
    /// <summary>
    /// Public so the UI can mark the slot the player acted on. The open replies read it, and
    /// RemoveTimedBoxFromSlot needs it to be non-null.
    /// </summary>
    public TimedBox currentSelectedTimedBox = null;
    public List<TimedBox> TimedBoxesSlots = new List<TimedBox>();

    /// <summary>
    /// Seconds left on the shared timer; -1 means no timer is running.
    /// </summary>
    private float CurrentTimedBoxTimer = -1f;
    private bool TimerStarted = false;
    /// <summary>
    /// The Time.time at which counting starts after StartTimer, or -1 once that moment has passed.
    /// </summary>
    private float timerDelay = -1f;

    #region Events
    public event EventHandler OnTimedBoxStateChanged;
    #endregion

    #region Accessors and Setters	

    public TimedBox LastTimedBoxWon { get { return lastTimedBoxWon; } set { lastTimedBoxWon = value; } }

    public bool WhouldWonTimedBox { get { return whouldWonTimedBox; } set { whouldWonTimedBox = value; } }

    public bool HaveWonTimedBox { get { return haveWonTimedBox; } set { haveWonTimedBox = value; } }

    public UIOpenBoxPage OpenBoxPage { get { return openBoxPage; } set { openBoxPage = value; } }
    #endregion

    public void ResetBoxes()
    {
        boxes = new Dictionary<int, int>();
    }

    public void AddBoxes(int id, int quantity)
    {
        if (!boxes.ContainsKey(id))
        {
            boxes.Add(id, 0);
        }
        // A missing id starts from zero, so AddBoxes(4, 2) followed by AddBoxes(4, 1) leaves 3.
        boxes[id] += quantity;
    }

    public void OpenBox(BoxCategory category, UIOpenBoxPage.FromPrizeSituation fromPrize = UIOpenBoxPage.FromPrizeSituation.NONE)
    {
        // These static settings are placed on the page type before Show, so the page opens for a
        // regular box of this category.
        UIOpenBoxPage.IsTimedBox = false;
        UIOpenBoxPage.category = category;
        UIOpenBoxPage.FromPrize = fromPrize;
        openBoxPage = UIManager.Instance.Show<UIOpenBoxPage>();
    }

    public void OnOpenBoxResponse(golf.bag_response data)
    {
        if (data.result == golf.bag_response.result_enum.ok)
        {
            // The products list replaces all counts, and only bag and timed-bag products are kept
            // from it.
            ResetBoxes();
            for (int i = 0; i < data.products.Count; i++)
            {
                if (ProductIdsMapper.ProductIsTimedBag(data.products[i].id) ||
                    ProductIdsMapper.ProductIsBag(data.products[i].id))
                {
                    AddBoxes(data.products[i].id, data.products[i].quantity);
                }
            }

            // Parsing also credits the items to player data before analytics and the page receive
            // the list.
            List<BoxItem> itemsWon = ParseItemsWon(data.items_won);
            GolfAnalytics.Instance.OnChestOpened(UIOpenBoxPage.category, itemsWon);
            if (openBoxPage != null && openBoxPage.gameObject.activeInHierarchy)
            {
                openBoxPage.ReceivedItems(itemsWon);
            }

            if (GolfPom.Instance != null)
            {
                GolfPom.Instance.OnPrizesReceived(data.items_won);
            }
        }
    }

    public void OnFreeChestResponse(golf.collect_free_bonus_result data)
    {
        // Unlike OnOpenBoxResponse, this leaves box counts alone and makes no analytics call.
        List<BoxItem> itemsWon = ParseItemsWon(data.next_bonus.items_won);
        if (openBoxPage != null && openBoxPage.gameObject.activeInHierarchy)
        {
            openBoxPage.ReceivedItems(itemsWon);
        }
    }

    public void OnProgressiveChestResponse(List<golf.item_won> items)
    {
        List<BoxItem> itemsWon = ParseItemsWon(items);
        // The page receives the items even when it is not active in the hierarchy.
        if (openBoxPage != null)
        {
            openBoxPage.ReceiveItemsEarlier(itemsWon);
        }
    }

    List<BoxItem> ParseItemsWon(List<golf.item_won> items_won)
    {
        List<BoxItem> items = new List<BoxItem>();
        for (int i = 0; i < items_won.Count; i++)
        {
            golf.item_won item = items_won[i];
            // Items accepted by this check are credited straight to user products and left out of
            // the returned list.
            if (ProductIdsMapper.ProductIsPomItem(item.items_id))
            {
                PlayerData.Instance.UserProducts.UpdateProduct(item.items_id, golf.user_info_update.type_enum.quantity_pickup, Convert.ToUInt64(item.quantity));
                continue;
            }

            BoxItem bItem = new BoxItem(item.items_id, item.quantity, item.duplicate_id);
            switch (bItem.type)
            {
                #region Customization Item
                case BoxItem.BoxItemType.customization:
                    CustomizationItemData customizationData = Manager<CharacterCustomizationManager>.Instance.GetCustomizationItem(bItem.id);
                    if (customizationData != null)
                    {
                        // An item counts as new when it was not owned before this pickup, so
                        // ownership is checked before the update.
                        bItem.IsNew = !PlayerData.Instance.UserProducts.IsProductOwned(bItem.id);
                        PlayerData.Instance.UserProducts.UpdateProduct(bItem.id, golf.user_info_update.type_enum.quantity_pickup, 1);
                    }
                    else
                    {
                        // Items with no matching data are dropped from the result.
                        bItem = null;
                    }
                    break;
                #endregion
                #region Soft Currency
                case BoxItem.BoxItemType.softCurr:
                    // Currency entries pass through to the list unchanged; nothing is credited
                    // here.
                    break;
                #endregion
                #region Hard Currency
                case BoxItem.BoxItemType.hardCurr:
                    break;
                #endregion
                #region Ball Power
                case BoxItem.BoxItemType.ballPower:
                    BallPowerData ballPowerData = Manager<BallPowerManager>.Get().GetBallPower(bItem.id);
                    if (ballPowerData != null)
                    {
                        // A power counts as new when the player had none before this reward. The
                        // quantity update that follows also reloads equipped powers.
                        bItem.IsNew = ballPowerData.Quantity <= 0;
                        Manager<BallPowerManager>.Get().UpdateBallPowerQuantity(bItem.id, bItem.quantity);
                    }
                    else
                    {
                        bItem = null;
                    }
                    break;
                #endregion
                #region Club Quantity
                case BoxItem.BoxItemType.clubQuantity:
                    Club upgradeableClub = Manager<ClubsManager>.Instance.GetClubByQuantityId(bItem.id);
                    if (upgradeableClub != null)
                    {
                        bItem.IsNew = upgradeableClub.getCurrentLevel() <= 0;

                        if (bItem.IsNew)
                        {
                            PlayerData.Instance.UserProducts.OnNewItem(upgradeableClub.ID);
                        }

                        // The level is raised to at least 1, so a first copy unlocks the club. The
                        // new quantity is the old quantity plus the amount won.
                        Manager<ClubsManager>.Get().UpdateClubQuantity(upgradeableClub.ID, Mathf.Max(upgradeableClub.Level, 1), upgradeableClub.Quantity + bItem.quantity);
                    }
                    else
                    {
                        bItem = null;
                    }
                    break;
                    #endregion
            }

            if (bItem != null)
            {
                items.Add(bItem);
            }
        }
        return items;
    }

    public int GetBoxAmount(BoxCategory cat)
    {
        int amount = 0;
        BoxesConfigurationHandler boxCfgHandler = ConfigurationManager.Instance.BoxesConfigs;
        foreach (KeyValuePair<int, int> pair in boxes)
        {
            // Example: counts {5: 2, 9: 1}, where both box configs have the requested category,
            // give 3. Zero counts and ids without a box config are skipped.
            if (pair.Value > 0 && boxCfgHandler.GetBoxConfig(pair.Key) != null)
            {
                if (boxCfgHandler.GetBoxConfig(pair.Key).Category == cat)
                {
                    amount += pair.Value;
                }
            }
        }
        return amount;
    }

    public void InitTimedBoxes(List<golf.user_timed_bag> userTimedBoxesList)
    {
        // Four empty slots. Each box the server lists is placed at its slot number minus one, so
        // those numbers must run from 1 to 4.
        TimedBoxesSlots = new List<TimedBox>();
        TimedBoxesSlots.Add(null);
        TimedBoxesSlots.Add(null);
        TimedBoxesSlots.Add(null);
        TimedBoxesSlots.Add(null);

        currentOpeningTimedBox = null;
        currentTimedBoxReady = null;

        if (userTimedBoxesList == null || userTimedBoxesList.Count == 0)
        {
            // A null or empty list turns timed boxes off, and the slot queries then report
            // nothing.
            AreTimedBoxesEnabled = false;
            return;
        }
        AreTimedBoxesEnabled = true;

        /*
         * If there are user timed boxes, set up the status in each slot
         */
        foreach (golf.user_timed_bag timedBox in userTimedBoxesList)
        {
            if (timedBox.status == golf.user_timed_bag.status_enum.collected)
            {
                // Collected boxes leave their slot empty.
                continue;
            }

            TimedBox tb = new TimedBox();
            tb.timedBoxConfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig((int)timedBox.id);
            if (tb.timedBoxConfig != null)
            {
                tb.timeMax = tb.timedBoxConfig.TimeMax;
                // Throws if the server status name has no matching enum member.
                tb.state = (TimedBox.TimedBoxState)Enum.Parse(typeof(TimedBox.TimedBoxState), timedBox.status.ToString());
                tb.slotId = timedBox.slot - 1;

                // Waiting one with some seconds to be ready
                if (tb.state == TimedBox.TimedBoxState.waiting && timedBox.seconds_remaining > 0)
                {
                    tb.expirationTimeReceived = (int)timedBox.expiration_time;
                    tb.remainingTimeReceived = (int)timedBox.seconds_remaining;

                    // To show on top bar
                    StartTimer(tb.remainingTimeReceived);
                }
                // Waiting but ready to collect!
                if (tb.state == TimedBox.TimedBoxState.waiting && timedBox.seconds_remaining <= 0)
                {
                    tb.expirationTimeReceived = (int)timedBox.expiration_time;
                    tb.remainingTimeReceived = (int)timedBox.seconds_remaining;
                    // A waiting box whose time has run out is shown as ready at once.
                    tb.state = TimedBox.TimedBoxState.ready;
                }

                TimedBoxesSlots[timedBox.slot - 1] = tb;
            }
        }

        // Caches the first waiting slot as the opening box, since the reset above cleared the
        // cache.
        IsThereTimedBoxOpening();

        // Update the interface
        if (OnTimedBoxStateChanged != null)
        {
            OnTimedBoxStateChanged.Invoke(this, null);
        }
    }

    #region TutorialNewPlayer
    public bool IsTimedBoxBarEnabled()
    {
        return true;
    }

    public TimedBox GetTutorialTimedBox()
    {
        if (AreTimedBoxesEnabled)
        {
            for (int i = 0; i < TimedBoxesSlots.Count; i++)
            {
                TimedBox tb = TimedBoxesSlots[i];
                // Returns the first filled slot whose config has the tutorial category.
                if (tb != null && tb.timedBoxConfig.Category == BoxCategory.tutorial)
                {
                    return tb;
                }
            }
        }

        return null;
    }
    #endregion

    public bool CheckFreeSlots()
    {
        if (!AreTimedBoxesEnabled)
        {
            return false;
        }

        for (int i = 0; i < TimedBoxesSlots.Count; i++)
        {
            if (TimedBoxesSlots[i] == null)
            {
                return true;
            }
        }

        return false;
    }

    public bool ReadyTimedBoxIsPresent()
    {
        if (!AreTimedBoxesEnabled)
        {
            return false;
        }

        
        for (int i = 0; i < TimedBoxesSlots.Count; i++)
        {
            if (TimedBoxesSlots[i] != null && TimedBoxesSlots[i].state == TimedBox.TimedBoxState.ready)
            {
                return true;
            }
        }

        return false;
    }

    public bool AddTimedBoxInSlot(TimedBox tBox)
    {
        for (int i = 0; i < TimedBoxesSlots.Count; i++)
        {
            if (TimedBoxesSlots[i] == null)
            {
                // Takes the lowest empty slot and rewrites the box's slotId to match it.
                TimedBoxesSlots[i] = tBox;
                tBox.slotId = i;
                lastTimedBoxWon = tBox;

                // Update interface
                if (OnTimedBoxStateChanged != null)
                {
                    OnTimedBoxStateChanged.Invoke(this, null);
                }

                return true;
            }
        }

        // Every slot is full, so nothing changes and no event is raised.
        return false;
    }

    public bool AddTimedBoxInSlot(golf.user_timed_bag timedBoxInfo)
    {
        TimedBox tb = new TimedBox();
        tb.timedBoxConfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig((int)timedBoxInfo.id);
        if (tb.timedBoxConfig != null)
        {
            tb.timeMax = tb.timedBoxConfig.TimeMax;
            tb.state = (TimedBox.TimedBoxState)Enum.Parse(typeof(TimedBox.TimedBoxState), timedBoxInfo.status.ToString());
            tb.slotId = timedBoxInfo.slot - 1;

            // Places the box at the server's slot, replacing whatever was there, and raises no
            // OnTimedBoxStateChanged event.
            TimedBoxesSlots[timedBoxInfo.slot - 1] = tb;
            return true;
        }

        return false;
    }

    public void RemoveTimedBoxFromSlot(TimedBox tBox)
    {
        // The cached references are compared with the slot's current occupant, so they are cleared
        // only when they point at that object.
        if (currentOpeningTimedBox == TimedBoxesSlots[tBox.slotId])
        {
            currentOpeningTimedBox = null;
        }

        if (currentTimedBoxReady == TimedBoxesSlots[tBox.slotId])
        {
            currentTimedBoxReady = null;
        }

        TimedBoxesSlots[tBox.slotId] = null;
        // The selection is cleared even when tBox was not the selected box.
        currentSelectedTimedBox = null;
    }

    public void SendStartTimedBoxRequest(TimedBox slot)
    {
        // A repeated request for the box already opening is ignored. A failed start clears
        // currentOpeningTimedBox, so the same box can be tried again.
        if (slot != currentOpeningTimedBox)
        {
            currentOpeningTimedBox = slot;

            // Send request for start timer on a timed box.
            if (TimedBoxesSlots[slot.slotId] != null)
            {
                OnTimedBagRequest.SendStartTimer(slot.slotId + 1); // Server uses 1-base counter...
            }
        }
    }

    public void SendOpenWaitingTimedBoxRequest(int slotId)
    {
        if (TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)))
        {
            GolfAnalytics.Instance.OnTutorialTimedBagPayToOpen();
        }

        OnTimedBagRequest.SendOpenBagForCash(slotId + 1); // Server uses 1-base counter...
        // Blocks input until the open page appears or two seconds pass, whichever comes first.
        StartCoroutine(TimedInputBlocking());
    }
    IEnumerator TimedInputBlocking()
    {
        UIManager.Instance.Show<UIInputBlockingPopup>();
        float cd = 2f;
        while (cd > 0)
        {
            // Hiding the popup as soon as the page is up keeps it from staying over the page.
            if (UIManager.Instance.IsActiveInScene<UIOpenBoxPage>())
            {
                UIManager.Instance.Hide<UIInputBlockingPopup>();
                yield break;
            }
            cd -= Time.deltaTime;
            yield return null;
        }

        UIManager.Instance.Hide<UIInputBlockingPopup>();
    }

    public void ReceivedOpenWaitingTimedBoxResponse(golf.open_timed_bag_for_product_response response)
    {
        if (response.result == golf.open_timed_bag_for_product_response.result_enum.ok)
        {
            if (currentSelectedTimedBox != null)
            {
                // If is waiting, spend hardcurr, then stop the timed box, and show it open
                if (currentSelectedTimedBox.state == TimedBox.TimedBoxState.waiting)
                {
                    // The price must be read before StopTimer, which resets the timer to -1; after
                    // that, CurrentOpeningPrice would be computed from -1 instead of the time
                    // left.
                    PlayerData.Instance.CurrenciesData.SpendHardCurrency(CurrentOpeningPrice());
                    // StopTimer marks the opening box ready and notifies listeners.
                    StopTimer();
                    OpenTimedBox();
                }
                // If it's ready, spend mamixum of hardCurrency, and show it open
                else
                {
                    PlayerData.Instance.CurrenciesData.SpendHardCurrency(currentSelectedTimedBox.timedBoxConfig.MaxPriceToOpen());
                    OpenTimedBox();
                }
            }
        }
    }

    public void ReceivedOpenTimedBoxResponse(golf.open_timed_bag_for_slot_response response)
    {
        if (response.result == golf.open_timed_bag_for_slot_response.result_enum.ok)
        {
            // Removal reads currentSelectedTimedBox.slotId, so the selection must still be set
            // when this reply arrives.
            RemoveTimedBoxFromSlot(currentSelectedTimedBox);
            List<BoxItem> itemsWon = ParseItemsWon(response.items_won);

            if (openBoxPage != null && openBoxPage.gameObject.activeInHierarchy)
            {
                openBoxPage.ReceivedItems(itemsWon);
            }
        }
    }

    public void ReceivedStartTimedBoxResponse(golf.start_timed_bag_for_slot_response response)
    {
        if (response.result == golf.start_timed_bag_for_slot_response.result_enum.ok)
        {
            if (currentOpeningTimedBox != null)
            {
                // Only the first bag in the reply is read, and it is taken as the box just
                // started.
                currentOpeningTimedBox.expirationTimeReceived = (int)response.user_timed_bags[0].expiration_time;
                currentOpeningTimedBox.remainingTimeReceived = (int)response.user_timed_bags[0].seconds_remaining;

                // To show on top bar
                StartTimer(currentOpeningTimedBox.remainingTimeReceived);
                currentOpeningTimedBox.state = TimedBox.TimedBoxState.waiting;
                GameAudioManager.Instance.PlaySound("reward_money_in");

                // Update interface
                if (OnTimedBoxStateChanged != null)
                {
                    OnTimedBoxStateChanged.Invoke(this, null);
                }
            }
        }
        else
        {
            // Clearing this lets SendStartTimedBoxRequest send again for the same box.
            currentOpeningTimedBox = null;
        }
    }

    public TimedBox getCurrentOpeningTimedBox()
    {
        // An empty cache triggers a rescan that takes the first waiting slot, if there is one.
        if (currentOpeningTimedBox == null)
        {
            IsThereTimedBoxOpening();
        }

        return currentOpeningTimedBox;
    }

    public TimedBox getCurrentReadyTimedBox()
    {
        if (currentTimedBoxReady == null)
        {
            IsThereTimedBoxReady();
        }

        return currentTimedBoxReady;
    }

    /// <summary>
    /// Besides returning its answer, this caches the first waiting slot as currentOpeningTimedBox.
    /// An earlier cached value is kept when no waiting slot is found.
    /// </summary>
    public bool IsThereTimedBoxOpening()
    {
        if (!AreTimedBoxesEnabled || TimedBoxesSlots == null)
        {
            return false;
        }

        for (int i = 0; i < TimedBoxesSlots.Count; i++)
        {
            if (TimedBoxesSlots[i] != null && TimedBoxesSlots[i].state == TimedBox.TimedBoxState.waiting)
            {
                currentOpeningTimedBox = TimedBoxesSlots[i];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts filled slots, and returns 0 when timed boxes are off.
    /// </summary>
    public int FullSlotsNumber()
    {
        if (!AreTimedBoxesEnabled || TimedBoxesSlots == null)
        {
            return 0;
        }

        int n = 0;
        for (int i = 0; i < TimedBoxesSlots.Count; i++)
        {
            if (TimedBoxesSlots[i] != null)
            {
                n++;
            }
        }

        return n;
    }

    public bool IsThereTimedBoxReady()
    {
        if (!AreTimedBoxesEnabled || TimedBoxesSlots == null)
        {
            return false;
        }

        for (int i = 0; i < TimedBoxesSlots.Count; i++)
        {
            if (TimedBoxesSlots[i] != null && TimedBoxesSlots[i].state == TimedBox.TimedBoxState.ready)
            {
                // As in the opening scan, the first ready slot found is cached.
                currentTimedBoxReady = TimedBoxesSlots[i];
                return true;
            }
        }

        return false;
    }

    public float TimeToOpeningTimedBox()
    {
        if (!AreTimedBoxesEnabled || TimedBoxesSlots == null)
        {
            return -1f;
        }

        float t = -1;
        if (CurrentTimedBoxTimer > 0)
        {
            // Example: 59.4 seconds left is reported as 60.4.
            t = CurrentTimedBoxTimer + 1f; // Because sometimes it's 0.999
        }

        return t;
    }

    public float CurrentOpeningTimedBoxTimer()
    {
        return CurrentTimedBoxTimer;
    }

    #region Timer
    public int CurrentOpeningPrice()
    {
        // Example: 125 seconds left, with OpenPricePerTime 1 and TimePerPrice 60, gives 125 / 60 =
        // 2.08, rounded up to 3. currentOpeningTimedBox must be set.
        return Mathf.CeilToInt(CurrentTimedBoxTimer * currentOpeningTimedBox.timedBoxConfig.OpenPricePerTime / currentOpeningTimedBox.timedBoxConfig.TimePerPrice);
    }

    private void StartTimer(int seconds)
    {
        TimerStarted = true;
        // Counting starts one second after this call, so the first value holds for that second.
        timerDelay = Time.time + 1f;
        CurrentTimedBoxTimer = seconds;
    }

    private void TimerEnded()
    {
        TimerStarted = false;
        CurrentTimedBoxTimer = -1f;

        // Uses the cached opening box, or the first waiting slot if nothing is cached, and marks
        // it ready.
        TimedBox tb = getCurrentOpeningTimedBox();
        if (tb != null)
        {
            tb.state = TimedBox.TimedBoxState.ready;

            // Update interface
            if (OnTimedBoxStateChanged != null)
            {
                OnTimedBoxStateChanged.Invoke(this, null);
            }
        }
    }

    public void StopTimer()
    {
        TimerEnded();
    }

    #endregion

    public void OpenTimedBox()
    {
        // Static page settings for a timed box, taken from the selected box's config. The
        // input-blocking popup is shown together with the page.
        UIOpenBoxPage.IsTimedBox = true;
        UIOpenBoxPage.category = currentSelectedTimedBox.timedBoxConfig.Category;
        UIOpenBoxPage.timedBoxConfigRef = currentSelectedTimedBox.timedBoxConfig;
        UIManager.Instance.Show<UIInputBlockingPopup>();
        openBoxPage = UIManager.Instance.Show<UIOpenBoxPage>();
    }

    /// <summary>
    /// Called by Unity each frame. Nothing happens until StartTimer sets TimerStarted.
    /// </summary>
    void Update()
    {
        if (TimerStarted)
        {
            if (timerDelay > 0 && Time.time >= timerDelay)
            {
                // Once the one-second delay has passed, this drops to -1 so the wait below no
                // longer applies.
                timerDelay = -1f;
            }

            if (timerDelay > 0)
            {
                return;
            }

            CurrentTimedBoxTimer -= Time.deltaTime;

            // When it's X seconds...
            if (CurrentTimedBoxTimer <= 1f)
            {
                // The timer ends once one second or less is left. With the one-second start delay,
                // StartTimer(60) turns the box ready about 60 seconds after the call: 1 second of
                // delay plus 59 seconds of counting.
                TimerEnded();
            }
        }
    }
}
