/*
 * Shows one timed box slot in the menu and turns taps on it into actions. Setup stores the box,
 * fills the footer, price, open-now text and icon, then calls SetupStatus. SetupStatus copies the
 * box state into currentState and sets backgrounds, feedback objects, the ready animation and
 * texts for the locked, ready or waiting state. While a box is waiting, UpdateTextOnOpening shows
 * the remaining time and current price from BoxesManager. OnBoxRelease acts on the state cached by
 * the last SetupStatus, and SetupStatus reads localTimedBox, so Setup must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TorroLor.MUGOlf;

public class UIBoxItem : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem readyParticles;

    [SerializeField]
    private Text tfFooter;

    [SerializeField]
    private Text tfLocked;

    [SerializeField]
    private Text tfTimer;

    [SerializeField]
    private Text tfTapToUnlock;

    [SerializeField]
    private Image icoImage;
    [SerializeField]
    private Text tfOpenNowText;
    [SerializeField]
    private Image bg;
    [Header("Colors")]
    [SerializeField]
    private Color BgColorLock = Color.white;
    [SerializeField]
    private Color BgColorOpening = Color.white;
    [SerializeField]
    private Color BgColorReady = Color.white;
    [SerializeField]
    private Text tfPayToOpenButtonCostValue;

    [SerializeField]
    private UIAnimateFloating unlockBalloonAnimation;

    [SerializeField]
    private GameObject readyFeedback;

    [SerializeField]
    private Animation readyAnim;

    [SerializeField]
    private GameObject unlockedFeedback;

    [SerializeField]
    private GameObject payToOpenFeedback;

    [SerializeField]
    private GameObject LockedState;

    [SerializeField]
    private GameObject TapToUnlockBalloon;

    [SerializeField]
    private Color TfColorReady;

    [SerializeField]
    private Color TfColorStrokeReady;

    [SerializeField]
    private Color TfColorStrokeTimer;

    /// <summary>
    /// Box shown by this slot. Only Setup assigns it, and SetupStatus and the tap handlers read it.
    /// </summary>
    private TimedBox localTimedBox;
    /// <summary>
    /// Latch set when a non-locked box is refreshed while the opening timer is above zero, and
    /// cleared when the locked state is drawn. While it is set, SetupStatus skips the block that
    /// can re-enable unlockedFeedback.
    /// </summary>
    private bool feedbackShown;
    /// <summary>
    /// State of the box at the last SetupStatus call. OnBoxRelease branches on this copy rather
    /// than on the live box state.
    /// </summary>
    private TimedBox.TimedBoxState currentState;

    public UIBoxItem()
    {
    }

    /// <summary>
    /// A null box returns at once and leaves the previous box and visuals in place.
    /// updatingForLanguage is passed on as SetupStatus's updating flag, which mutes the ready
    /// sound.
    /// </summary>
    public void Setup(TimedBox timedBox, bool updatingForLanguage = false)
    {
        if (timedBox == null)
        {
            return;
        }
        this.localTimedBox = timedBox;
        this.LockedState.SetActive(timedBox.state == TimedBox.TimedBoxState.locked);
        // A locked box gets "menu_locked" and every other state gets "timed_bag_open". SetupStatus
        // may replace this text.
        string text = (this.localTimedBox.state != TimedBox.TimedBoxState.locked) ? "timed_bag_open" : "menu_locked";
        this.tfFooter.text = LocalizationManager.Instance.GetLocaleString(text).ToUpper();
        // Starts at the config's maximum price. UpdateTextOnOpening overwrites it with the
        // manager's current price while the timer runs.
        this.tfPayToOpenButtonCostValue.text = this.localTimedBox.timedBoxConfig.MaxPriceToOpen().ToString();
        this.tfOpenNowText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_open").ToUpper();
        // The icon is found in BoxDatabase by the category's ToString name.
        this.icoImage.sprite = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(timedBox.timedBoxConfig.Category.ToString()).icon;
        this.SetupStatus(updatingForLanguage, true);
    }

    public void SetupStatus(bool updating = false, bool canShowFeedback = true)
    {
        // Hidden first, so it shows only when the checks below find that this box is the one
        // currently opening.
        this.unlockedFeedback.SetActive(false);
        this.currentState = this.localTimedBox.state;
        if (!this.feedbackShown && this.currentState != TimedBox.TimedBoxState.locked && canShowFeedback)
        {
            if (Manager<BoxesManager>.Get().CurrentOpeningTimedBoxTimer() > 0f)
            {
                this.feedbackShown = true;
            }
            if (Manager<BoxesManager>.Get().getCurrentOpeningTimedBox() == this.localTimedBox)
            {
                this.unlockedFeedback.SetActive(true);
            }
        }
        // At most one of these two objects is active, because the state cannot be both ready and
        // waiting.
        this.readyFeedback.SetActive(this.currentState == TimedBox.TimedBoxState.ready);
        this.payToOpenFeedback.SetActive(this.currentState == TimedBox.TimedBoxState.waiting);
        // Checking isPlaying keeps repeated refreshes from restarting the animation.
        if (this.currentState == TimedBox.TimedBoxState.ready)
        {
            if (!this.readyAnim.isPlaying)
            {
                this.readyAnim.Play();
            }
        }
        else if (this.readyAnim.isPlaying)
        {
            this.readyAnim.Stop();
        }
        this.tfFooter.gameObject.SetActive(!(this.currentState == TimedBox.TimedBoxState.waiting));
        this.tfFooter.gameObject.SetActive(true);
        // Resets the locked label and unlock balloon to hidden. The locked branch turns them back
        // on.
        this.tfLocked.gameObject.SetActive(false);
        this.unlockBalloonAnimation.StopAnimation();
        this.TapToUnlockBalloon.SetActive(false);
        if (this.readyFeedback.activeSelf)
        {
            // The sound plays only when the open-box page is hidden, this is not a language
            // refresh, and the main UI is active and enabled.
            if (!((Component)UIManager.Instance.Get<UIOpenBoxPage>()).gameObject.activeSelf && !updating && UIManager.Instance.Get<UIMain>().isActiveAndEnabled)
            {
                GameAudioManager.Instance.PlaySound("collect_gems", false);
            }
        }
        if (currentState == TimedBox.TimedBoxState.locked)
        {
            this.bg.color = this.BgColorLock;
            this.tfLocked.gameObject.SetActive(true);
            this.tfLocked.text = UIUtils.SecondsToTimeStringOnlyHours(this.localTimedBox.timedBoxConfig.TimeMax).ToUpper();
            this.TapToUnlockBalloon.SetActive(true);
            this.unlockBalloonAnimation.StartAnimation();
            this.tfTapToUnlock.text = LocalizationManager.Instance.GetLocaleString("timed_bag_taptounlock");
            // If any box is already opening, the footer is hidden and the label shows the
            // "time_hours" text with "$" replaced by timeMax / 3600. For example, 7200 gives 2.
            if (Manager<BoxesManager>.Get().IsThereTimedBoxOpening())
            {
                this.tfFooter.gameObject.SetActive(false);
                this.tfLocked.gameObject.SetActive(true);
                string localeString = LocalizationManager.Instance.GetLocaleString("time_hours").ToUpper();
                this.tfLocked.text = localeString.Replace("$", (this.localTimedBox.timeMax / 3600).ToString());
            }
            else
            {
                this.tfFooter.color = Color.white;
                // Builds the key from the lowercased category name appended to "timed_bag_".
                this.tfFooter.text = LocalizationManager.Instance.GetLocaleString("timed_bag_" + this.localTimedBox.timedBoxConfig.Category.ToString().ToLower());
            }
            // Clears the latch, so a later unlocked refresh can show the feedback again.
            this.feedbackShown = false;
        }
        else if (currentState == TimedBox.TimedBoxState.ready)
        {
            this.bg.color = this.BgColorReady;
            this.tfFooter.text = LocalizationManager.Instance.GetLocaleString("timed_bag_open").ToUpper();
        }
        else if (currentState == TimedBox.TimedBoxState.waiting)
        {
            this.UpdateTextOnOpening();
            this.bg.color = this.BgColorOpening;
            this.tfFooter.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads only BoxesManager, not localTimedBox. A negative timer, or no box opening, shows the
    /// dash placeholder and leaves the price text unchanged.
    /// </summary>
    public void UpdateTextOnOpening()
    {
        float remainingSeconds = Manager<BoxesManager>.Get().CurrentOpeningTimedBoxTimer();
        if (remainingSeconds < 0f || !Manager<BoxesManager>.Get().IsThereTimedBoxOpening())
        {
            this.tfTimer.text = "--:--:--";
        }
        else
        {
            this.tfTimer.text = UIUtils.SecondsToTimeString(remainingSeconds, "0");
            this.tfPayToOpenButtonCostValue.text = Manager<BoxesManager>.Get().CurrentOpeningPrice().ToString();
        }
    }

    public void StopAnimation()
    {
        if (this.readyAnim.isPlaying)
        {
            this.readyAnim.Stop();
        }
    }

    /// <summary>
    /// Locked and waiting boxes both open the info popup, and a ready box is opened. Any other
    /// state does nothing.
    /// </summary>
    public void OnBoxRelease()
    {
        switch (currentState)
        {
            case TimedBox.TimedBoxState.locked:
                this.HandleInfoRelease();
                break;
            case TimedBox.TimedBoxState.ready:
                this.HandleOpenCompleteBoxRelease();
                break;
            case TimedBox.TimedBoxState.waiting:
                this.HandleInfoRelease();
                break;
        }
    }

    private void HandleInfoRelease()
    {
        UIUnlockBoxPopup uiunlockBoxPopup = UIManager.Instance.Show<UIUnlockBoxPopup>();
        if (uiunlockBoxPopup != null)
        {
            // Anchors the popup at the balloon's world position, cast to Vector2, which drops z.
            uiunlockBoxPopup.Setup(localTimedBox, (Vector2)this.TapToUnlockBalloon.transform.position);
        }
    }

    private void HandleOpenCompleteBoxRelease()
    {
        // The selection is stored on the manager first, because OpenTimedBox takes no argument.
        Manager<BoxesManager>.Get().currentSelectedTimedBox = this.localTimedBox;
        Manager<BoxesManager>.Get().OpenTimedBox();
    }

    private void OnDisable()
    {
        // Paired with OnEnable, so the particle system is subscribed only while this slot is
        // enabled.
        Manager<UIParticlesManager>.Instance.UnSubscribeParticleSystem(this.readyParticles, ParticleType.Shop);
    }

    private void OnEnable()
    {
        Manager<UIParticlesManager>.Instance.SubscribeParticleSystem(this.readyParticles, ParticleType.Shop);
    }
}
