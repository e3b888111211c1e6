/*
 * Drives the lucky shot button's countdown to the next free shot and its badge count. UpdateTime
 * starts the countdown through SetRemainigTime when the manager reports time left, and subscribes
 * OnTimeEnd to OnTimeEnded. Update redraws the text at most every half second and fires
 * OnTimeEnded once when the time runs out. OnTimeEnd then unsubscribes itself, marks the free shot
 * as available and refreshes the badge. The badge stays hidden during the tutorial and until two
 * games are played.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;

public class UILuckyShotButton : MonoBehaviour
{
    [SerializeField]
    GameObject TimeLeftGoLabel;

    [SerializeField]
    Text TimeLeftGoText;

    [SerializeField]
    GameObject tfFreeShotAvailable;

    [SerializeField]
    GameObject Badge;

    [SerializeField]
    Text BadgeText;

    bool isFreeShotAvailable;

    public Action OnTimeEnded;

    public static bool IsClicked { get; set; }

    #region UpdateManager
    /// <summary>
    /// -1 marks "no countdown set", which the forced-update checks in Update test for.
    /// </summary>
    protected float remainingTimeAtSetup = -1f; //set -1 to fail verification of start loop
    protected float timeAtSetup = 0;
    protected float lastUpdateTime = 0;
    protected bool shouldUpdate = false;
    protected bool forceUpdate = false;
    protected bool eventCalled = false;

    #endregion

    public void OnShow()
    {
        UpdateBadge();
    }

    void UpdateBadge()
    {
        if (TutorialManager.Instance.IsInTutorial() || PlayerData.Instance.ActivityDetails.GamesPlayed < 2)
        {
            Badge.SetActive(false);
            return;
        }

        int numLuckyShotsOwned = PlayerData.Instance.UserProducts.GetLuckyShotsOwned();

        // The local free-shot flag adds one to the owned count; for example, 3 owned shots plus a
        // free one shows "4".
        if (isFreeShotAvailable)
        {
            Badge.SetActive(true);
            numLuckyShotsOwned++;
            BadgeText.text = numLuckyShotsOwned.ToString();
        }
        else if (numLuckyShotsOwned == 0 && !LuckyShotManager.Instance.IsFreeShotAvailable)
        {
            Badge.SetActive(false);
        }
        else
        {
            // When the local flag is false, the manager's free-shot state can still add one, and
            // the badge is shown whenever the total is above 0.
            numLuckyShotsOwned += LuckyShotManager.Instance.IsFreeShotAvailable ? 1 : 0;
            BadgeText.text = numLuckyShotsOwned.ToString();
            Badge.SetActive(true);
        }
    }

    public void UpdateTime()
    {
	    if (LuckyShotManager.Instance.TimeReceivedToNextShot > 0)
	    {
		    // One second is added to the reported time; for example, 59 seconds starts the display
		    // at 60.
		    SetRemainigTime(LuckyShotManager.Instance.TimeReceivedToNextShot + 1);

		    tfFreeShotAvailable.SetActive(false);
		    TimeLeftGoLabel.SetActive(true);
		    OnTimeEnded += OnTimeEnd;

		    isFreeShotAvailable = false;
	    }
	    else
	    {
		    tfFreeShotAvailable.SetActive(true);
		    TimeLeftGoLabel.SetActive(false);
	    }
	    UpdateBadge();
    }

    #region UpdateManager
    public void SetRemainigTime(float time)
    {
        eventCalled = false;
        remainingTimeAtSetup = time;
        timeAtSetup = PluginsUtils.GetNativeRealtimeSinceStartup();
        shouldUpdate = true;
        forceUpdate = true;
        // Calling Update at once shows the text without waiting a frame; forceUpdate skips the
        // half-second throttle for this one pass.
        Update();
    }

    void Update()
    {
        // && binds tighter than ||, so this reads as shouldUpdate, or forceUpdate while a
        // countdown time is set.
        if (shouldUpdate || forceUpdate && remainingTimeAtSetup != -1f)
        {
            if (TimeManager.time - lastUpdateTime > 0.5f || forceUpdate && remainingTimeAtSetup != -1f)
            {
				// Elapsed time uses native realtime; for example, 60 set at 100.0 and read at
				// 130.4 leaves 29.6, shown as 29 seconds.
				double remainingTime = remainingTimeAtSetup - (PluginsUtils.GetNativeRealtimeSinceStartup() - timeAtSetup);

				TimeSpan time = new TimeSpan(0, 0, Mathf.Max((int) remainingTime, 0));

				if (remainingTime >= 0)
				{
					lastUpdateTime = TimeManager.time;
					TimeLeftGoText.text = LocalizationManager.Instance.GetLocaleString("lucky_shot_free_in") + " " + UIUtils.SecondsToTimeStringShort(time);
				}
                // eventCalled makes OnTimeEnded fire once per SetRemainigTime. At exactly 0 the
                // text is updated and the event fires in the same pass, and after that, negative
                // times change nothing.
                if (remainingTime <= 0 && !eventCalled)
                {
                    eventCalled = true;
                    if (OnTimeEnded != null)
                    {
                        OnTimeEnded();
                    }
                }
            }

            forceUpdate = false;
        }

    }

    #endregion

    /// <summary>
    /// Clears shouldUpdate and restores the -1 marker, so Update does nothing until SetRemainigTime
    /// runs again.
    /// </summary>
    public void Reset()
    {
        eventCalled = false;
        remainingTimeAtSetup = -1;
        lastUpdateTime = 0;
        shouldUpdate = false;
    }

    /// <summary>
    /// Unsubscribes itself so a later UpdateTime can subscribe again without the handler running
    /// twice.
    /// </summary>
    void OnTimeEnd()
    {
        OnTimeEnded -= OnTimeEnd;
        tfFreeShotAvailable.SetActive(true);
        TimeLeftGoLabel.SetActive(false);

        isFreeShotAvailable = true;

        UpdateBadge();
    }

    public void Signal_OnTutorialEnd()
    {
        UpdateBadge();
    }
}
