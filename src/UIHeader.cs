/*
 * Runs the menus' top header bar. It shows the player's soft and hard currency totals, switches
 * which header elements are visible, sends the currency plus buttons to the shop, and animates
 * currency changes. Gains arrive item by item: SetupCurrencyAnim must register an animation's data
 * under its AnimationID before the Add*OnArrive calls. The last arrival removes that entry, and
 * ResetAnims hides the currency feedback once no registered animation remains. Losses are shown by
 * coroutines that count the displayed number down frame by frame. The shop popup and footer
 * references are cached only when the header is shown, so the button handlers depend on
 * InvokeShowStart having run first.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TorroLor.MUGOlf;

public class UIHeader : UISharedObject
{
    /// <summary>
    /// Each layout turns a fixed combination on or off: the options element, the news/currency
    /// button, and the page description with its icon container. See SetupLayout for the exact
    /// combinations.
    /// </summary>
    public enum Layout
    {
        AllButtons,
        ShowPageName,
        ShowPageNameAndIcon,
        HideNewsfeed,
        HideAll
    }

    [SerializeField] private Image HardCurrencyIcon;
    [SerializeField] private Image SoftCurrencyIcon;
    [SerializeField] private Text SoftCurrencyText;
    [SerializeField] private Text HardCurrencyText;
    [SerializeField] private Text PageDescriptionText;
    [SerializeField] private Image PageDescriptionIcon;
    [SerializeField] private GameObject OptionsElement;
    [SerializeField] private GameObject PageDescriptionElement;
    [SerializeField] private GameObject PageDescriptionIconConainer;
    [SerializeField] private GameObject NewsCurrencyButton;
    [SerializeField] private GameObject SoftCurrencyPlusButton;
    [SerializeField] private GameObject HardCurrencyPlusButton;
    [SerializeField] private Animation SoftCurrencyAnim;
    [SerializeField] private Animation HardCurrencyAnim;
    [SerializeField] private Animation SoftCurrencyTextAnim;
    [SerializeField] private Animation HardCurrencyTextAnim;

    private UICurrencyFeedback uiCurrencyFeedback;

    private UIShopPopup shopPopup;
    private UIFooter footer;

    /// <summary>
    /// Lets the long coins sound play only on the first soft-currency arrival of a batch. It is set
    /// back to true when the last item of an animation arrives.
    /// </summary>
    bool shouldPlayCoinsSound = true;

    //IT HOLDS THE CURRENCY ANIMS THAT ARE CURRENTLY ACTIVE
    private Dictionary<int, UICurrencyAnimationData> activeAnims = new Dictionary<int, UICurrencyAnimationData>();

    /// <summary>
    /// Runs when the header starts showing. It poses the animated currency icons and texts at a
    /// fixed clip time and stops the clips, refreshes both totals, and then looks up the shop popup
    /// and footer for the button handlers.
    /// </summary>
    protected override void InvokeShowStart()
    {
        //Force tocreate one sample pose
        SoftCurrencyAnim.clip.SampleAnimation(SoftCurrencyAnim.gameObject, 1);
        HardCurrencyAnim.clip.SampleAnimation(HardCurrencyAnim.gameObject, 1);
        SoftCurrencyTextAnim.clip.SampleAnimation(SoftCurrencyTextAnim.gameObject, 0);
        HardCurrencyTextAnim.clip.SampleAnimation(HardCurrencyTextAnim.gameObject, 0);
        //We cant stop it previously because the later sampling would create a weird scale
        SoftCurrencyAnim.Stop();
        HardCurrencyAnim.Stop();
        SoftCurrencyTextAnim.Stop();
        HardCurrencyTextAnim.Stop();

        base.InvokeShowStart();

        UpdateCurrency();

        // Each lookup runs only while its cached reference is null, so later shows reuse the same
        // popup and footer instances.
        if (shopPopup == null)
        {
            shopPopup = UIManager.Instance.Get<UIShopPopup>();
        }

        if (footer == null)
        {
            footer = UIManager.Instance.Get<UIFooter>();
        }
    }

    public void SetupLayout(Layout layout)
    {
        switch (layout)
        {
            // Any value outside the named layouts falls through to the AllButtons arrangement.
            default:
            case Layout.AllButtons:
            {
                OptionsElement.SetActive(true);
                NewsCurrencyButton.SetActive(true);
                PageDescriptionElement.SetActive(false);
                PageDescriptionIconConainer.SetActive(false);
                break;
            }
            case Layout.ShowPageName:
            {
                OptionsElement.SetActive(false);
                NewsCurrencyButton.SetActive(true);
                PageDescriptionElement.SetActive(true);
                PageDescriptionIconConainer.SetActive(false);
                break;
            }
            case Layout.ShowPageNameAndIcon:
            {
                OptionsElement.SetActive(false);
                NewsCurrencyButton.SetActive(true);
                PageDescriptionElement.SetActive(true);
                PageDescriptionIconConainer.SetActive(true);
                break;
            }
            case Layout.HideNewsfeed:
            {
                OptionsElement.SetActive(true);
                NewsCurrencyButton.SetActive(false);
                PageDescriptionElement.SetActive(false);
                PageDescriptionIconConainer.SetActive(false);
                break;
            }
            case Layout.HideAll:
            {
                OptionsElement.SetActive(false);
                NewsCurrencyButton.SetActive(false);
                PageDescriptionElement.SetActive(false);
                PageDescriptionIconConainer.SetActive(false);
                break;
            }
        }
    }

    public void SetPageDescriptionText(string name)
    {
        PageDescriptionText.text = name;
    }

    public void SetPageDescriptionIcon(Sprite sprite)
    {
        PageDescriptionIcon.sprite = sprite;
    }

    public void Signal_OnBtNewsRelease()
    {
        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
            return;
    }

    public void Signal_OnBtOptionRelease()
    {
        // None of the header buttons react while the player is hosting a challenge and waiting for
        // a match.
        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
            return;

        UIManager.Instance.Show<UIOptionsPage>();
    }

    /// <summary>
    /// Turns off the shop's daily offers animation and logs the analytics event before jumping to
    /// the HardCurrency section.
    /// </summary>
    public void Signal_OnBtHardRelease()
    {
        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
            return;

        UIShopDailyOffersSection.DoNotShowAnimation();
        GolfAnalytics.Instance.OnCurrencyButtonSendingToShop();
        GoToShopSection("HardCurrency");
    }

    public void Signal_OnBtSoftRelease()
    {
        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
            return;

        // Ignores the press while the shop popup has a pending Invoke call. This reads the cached
        // shopPopup, so InvokeShowStart must already have run.
        if (shopPopup.IsInvoking())
            return;

        UIShopDailyOffersSection.DoNotShowAnimation();
        GolfAnalytics.Instance.OnCurrencyButtonSendingToShop();
        GoToShopSection("SoftCurrency");
    }

    /// <summary>
    /// Opens the shop at the named section by one of three routes. If the shop popup is already
    /// active, it closes any shop detail popups that may sit over it and scrolls to the section.
    /// Otherwise it shows the full shop page when the footer is visible, or the shop popup with its
    /// own added footer when it is not.
    /// </summary>
    public void GoToShopSection(string sectionName)
    {
        if (shopPopup.gameObject.activeInHierarchy)
        {
            if (UIManager.Instance.IsActiveInScene<UIShopBoxInfoPopup>() == true)
                UIManager.Instance.Hide<UIShopBoxInfoPopup>();

            if (UIManager.Instance.IsActiveInScene<UIShopDealDescriptionPopup>() == true)
                UIManager.Instance.Hide<UIShopDealDescriptionPopup>();

            if (UIManager.Instance.IsActiveInScene<UIShopDailyDealDescriptionPopup>() == true)
                UIManager.Instance.Hide<UIShopDailyDealDescriptionPopup>();

            if (UIManager.Instance.IsActiveInScene<UIShopDailyDealCombinedPopup>() == true)
                UIManager.Instance.Hide<UIShopDailyDealCombinedPopup>();

            if (UIManager.Instance.IsActiveInScene<UIShopDailyDealCurrencyPopup>() == true)
                UIManager.Instance.Hide<UIShopDailyDealCurrencyPopup>();

            shopPopup.AnimateToSection(sectionName);
        }
        else
        {
            if (footer.gameObject.activeSelf)
            {
                // Closes every open popup first so none remain over the shop page.
                UIManager.Instance.HideAll<UIPopup>();
                // The static section name is stored before Show so it is already set when the shop
                // opens.
                UIShopPopup.AreaToBeShownAtStartup = sectionName;
                UIManager.Instance.Show<UIShopPage>();
            }
            else
            {
                shopPopup.ToggleAddedFooter(true);
                UIShopPopup.AreaToBeShownAtStartup = sectionName;
                UIManager.Instance.Show<UIShopPopup>();
            }
        }
    }

    /// <summary>
    /// Both getters return world-space positions of the currency icons, not their local positions.
    /// </summary>
    public Vector3 GetSoftCurrencyPosition()
    {
        return SoftCurrencyIcon.transform.position;
    }

    public Vector3 GetHardCurrencyPosition()
    {
        return HardCurrencyIcon.transform.position;
    }

    /// <summary>
    /// Leaves both texts unchanged when player data or its currency data is not available yet;
    /// otherwise shows both totals with group separators.
    /// </summary>
    public void UpdateCurrency()
    {
        if (PlayerData.Instance != null &&
            PlayerData.Instance.CurrenciesData != null)
        {
            SoftCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(PlayerData.Instance.CurrenciesData.SoftCurrency);
            HardCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(PlayerData.Instance.CurrenciesData.HardCurrency);
        }
    }

    /// <summary>
    /// Rewinds and resets before playing, so a new bounce restarts from the beginning even if the
    /// previous one is still running.
    /// </summary>
    public void PlayBounceAnimSoftCurrency()
    {
        SoftCurrencyAnim.Rewind();
        GameUtils.Reset(SoftCurrencyAnim);
        SoftCurrencyAnim.Play();
    }

    public void PlayTextAnimSoftCurrency()
    {
        SoftCurrencyTextAnim.Rewind();
        GameUtils.Reset(SoftCurrencyTextAnim);
        SoftCurrencyTextAnim.Play();
    }

    /// <summary>
    /// Handles one soft-currency item reaching the header; calls for any other currency type return
    /// at once. Each call decrements the item count and adds PartialToAdd to TotalAdded. Example:
    /// TotalBeforeAdding 1000 and PartialToAdd 50 give TotalAdded 100 after the second arrival, so
    /// the text shows 1,100.
    /// </summary>
    public void AddSoftCurrencyOnArrive(UICurrencyAnimationData animData, bool ignoreTextupdate)
    {
        if (animData.AnimCurrencyType != UICurrency.CurrencyTypes.Soft)
            return;

        if (shouldPlayCoinsSound)
        {
            GameAudioManager.Instance.PlaySound("reward_coins_increase_long");
            shouldPlayCoinsSound = false;
        }

        GameAudioManager.Instance.PlaySound("reward_coins_increase_single", 0.8f);
        animData.CurrencyObjectsNumber--;
        animData.TotalAdded += animData.PartialToAdd;

        if (!ignoreTextupdate)
        {
            if (!animData.closed)
            {
                // Reads the current number back from the displayed text with its commas removed.
                // This relies on the text holding a plain comma-grouped number.
                ulong previusAmount = ulong.Parse(SoftCurrencyText.text.Replace(",", String.Empty));
                ulong nextAmount = animData.TotalBeforeAdding + animData.TotalAdded;

                // A lower next amount means the text already shows more than this animation would.
                // The animation is then marked closed and stops writing the text.
                if (nextAmount >= previusAmount)
                {
                    // UPDATE TEXT IF THE NEXT AMOUNT IS THE CURRENT ONE
                    SoftCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(nextAmount);
                }
                else
                {
                    // THE WEXT AMMOUNT IS NOT THE CURRENT ONE, THE ANIM WILL BE CLOSED
                    animData.closed = true;
                }
            }
        }
        else
        {
            // When text updates are ignored, the first arrival writes the final total at once and
            // closes the animation, so later arrivals leave the text alone.
            if (!animData.closed)
            {
                animData.closed = true;
                SoftCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(animData.TotalBeforeAdding + animData.AmountToAdd);
            }
        }
        // The last item writes the exact final total, TotalBeforeAdding plus AmountToAdd, unless
        // the animation was closed. The check reads the entry from activeAnims, so the animation
        // must still be registered at this point.
        if (animData.CurrencyObjectsNumber <= 0)
        {
            if (!ignoreTextupdate && !activeAnims[animData.AnimationID].closed)
            {
                SoftCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(animData.TotalBeforeAdding + animData.AmountToAdd);
            }
            //THE ENDCALLBACK OF THE LAST FEEDBACK ITEM TO ARRIVE CALLS THE DEACTIVATION
            //IT IS RESPONSIBLE FOR CLEARING THE DATA STRUCTURE FOR THE CURRENCY
            activeAnims.Remove(animData.AnimationID);
            shouldPlayCoinsSound = true;
        }

        // The bounce and text animations play on every arrival, not only on the last one.
        PlayBounceAnimSoftCurrency();
        PlayTextAnimSoftCurrency();

        // ITS FUNCTION IS TO ENSURE THAT THE ANIMS ARE RESET WHEN EXPECTED
        ResetAnims();
    }

    public void PlayBounceAnimHardCurrency()
    {
        HardCurrencyAnim.Rewind();
        GameUtils.Reset(HardCurrencyAnim);
        HardCurrencyAnim.Play();
    }

    public void PlayTextAnimHardCurrency()
    {
        HardCurrencyTextAnim.Rewind();
        GameUtils.Reset(HardCurrencyTextAnim);
        HardCurrencyTextAnim.Play();
    }

    /// <summary>
    /// Same flow as the soft version, but it plays the gems sound on every arrival and has no
    /// one-shot sound. The count and running total are updated through the activeAnims entry, so
    /// SetupCurrencyAnim must register the animation before the first arrival.
    /// </summary>
    public void AddHardCurrencyOnArrive(UICurrencyAnimationData animData, bool ignoreTextupdate)
    {
        if (animData.AnimCurrencyType != UICurrency.CurrencyTypes.Hard)
            return;

        GameAudioManager.Instance.PlaySound("reward_gems_increase");
        activeAnims[animData.AnimationID].CurrencyObjectsNumber--;
        activeAnims[animData.AnimationID].TotalAdded += animData.PartialToAdd;

        if (!ignoreTextupdate)
        {
            if (!animData.closed)
            {
                ulong previusAmount = ulong.Parse(HardCurrencyText.text.Replace(",", String.Empty));
                ulong nextAmount = animData.TotalBeforeAdding + animData.TotalAdded;

                // Unlike the soft path, this comparison is strict, so an equal amount closes the
                // animation.
                if (nextAmount > previusAmount)
                {
                    // UPDATE TEXT IF THE WEXT AMMOUNT IS THE CURRENT ONE
                    HardCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(nextAmount);
                }
                else
                {
                    // THE WEXT AMMOUNT IS NOT THE CURRENT ONE, THE ANIM WILL BE CLOSED
                    animData.closed = true;
                }
            }
        }
        else
        {
            if (!animData.closed)
            {
                animData.closed = true;

                HardCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(animData.TotalBeforeAdding + animData.AmountToAdd);
            }
        }

        if (animData.CurrencyObjectsNumber <= 0)
        {
            if (!ignoreTextupdate && !activeAnims[animData.AnimationID].closed)
            {
                HardCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(animData.TotalBeforeAdding + animData.AmountToAdd);
            }
            //THE ENDCALLBACK OF THE LAST FEEDBACK ITEM TO ARRIVE CALLS THE DEACTIVATION
            //IT IS RESPONSIBLE FOR CLEARING THE DATA STRUCTURE FOR THE CURRENCY
            activeAnims.Remove(animData.AnimationID);
            shouldPlayCoinsSound = true;
        }

        PlayBounceAnimHardCurrency();
        PlayTextAnimHardCurrency();

        // ITS FUNCTION IS TO ENSURE THAT THE ANIMS ARE RESET WHEN EXPECTED
        ResetAnims();
    }

    /// <summary>
    /// Hides the currency feedback only when no registered animation remains; calls while any
    /// animation is still active do nothing.
    /// </summary>
    public void ResetAnims()
    {
        //AS RESET ANIMS CAN BE CALLED SEVERAL TIMES, BUT AT THIS POINT ITS OBJECTIVE HAS BEEN FULLFILLED, THE HIDE SHOULD ONLY HAPPEN ONCE
        if (activeAnims.Count == 0)
        {
            UIManager.Instance.Hide<UICurrencyFeedback>();
            activeAnims.Clear();
        }
    }

    /// <summary>
    /// Registers the data under its AnimationID. Dictionary.Add throws if that ID is already
    /// present, so each concurrent animation needs a distinct ID.
    /// </summary>
    public void SetupCurrencyAnim(UICurrency.CurrencyTypes currencyType, UICurrencyAnimationData animData)
    {
        //ATM AN UNDERLYING ASSUMPTION HERE IS THAT ONLY ONE KIND OF CURRENCY CAN BE USED ON SCREEN
        activeAnims.Add(animData.AnimationID, animData);
    }

    public void EnableSoftCurrencyButton(bool enabled)
    {
        SoftCurrencyPlusButton.SetActive(enabled);
    }

    public void EnableHardCurrencyButton(bool enabled)
    {
        HardCurrencyPlusButton.SetActive(enabled);
    }

    /// <summary>
    /// Shows or hides both plus buttons together.
    /// </summary>
    public void EnableCurrencyButtons(bool enabled)
    {
        EnableSoftCurrencyButton(enabled);
        EnableHardCurrencyButton(enabled);
    }

    /// <summary>
    /// Counts the hard-currency text down from initialValue to finalValue. If the header object
    /// itself is inactive, no countdown starts and the text stays as it is.
    /// </summary>
    public void RemoveHardCurrency(ulong initialValue, ulong finalValue)
    {
        if (gameObject.activeSelf == false)
            return;

        StartCoroutine(DecreaseHardCurrency(initialValue, finalValue));
    }

    private IEnumerator DecreaseHardCurrency(ulong initialValue, ulong finalValue)
    {
        ulong currentValue = initialValue;
        // The step is a sixtieth of the difference, with a minimum of 1. Example: counting from
        // 500 to 200 gives a step of 5, so the count takes 60 frames.
        int step = Mathf.Max((int)((float)initialValue - finalValue) / 60, 1);
        while (currentValue > finalValue)
        {
            currentValue = currentValue > (ulong)step ? currentValue - (ulong)step : finalValue;

            HardCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(currentValue);
            yield return null;
        }

        // Writes finalValue at the end so the text settles on the exact target.
        HardCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(finalValue);
    }

    public void RemoveSoftCurrency(ulong initialValue, ulong finalValue)
    {
        if (gameObject.activeSelf == false)
            return;

        StartCoroutine(DecreaseSoftCurrency(initialValue, finalValue));
    }

    private IEnumerator DecreaseSoftCurrency(ulong initialValue, ulong finalValue)
    {
        ulong currentValue = initialValue;
        // The step is a twenty-third of the difference, with a minimum of 3. Example: counting
        // from 1000 to 310 gives a step of 30 and reaches 310 after 23 frames.
        int step = Mathf.Max((int)((float)initialValue - finalValue) / 23, 3);
        while (currentValue > finalValue)
        {
            // Stops before the subtraction could take the unsigned value below zero; the
            // assignment after the loop then shows finalValue.
            if (currentValue < (ulong)step)
                break;

            currentValue -= (ulong)step;
            SoftCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(currentValue);

            yield return null;
        }

        SoftCurrencyText.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(finalValue);
    }
}
