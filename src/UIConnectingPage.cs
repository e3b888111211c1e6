/*
 * Shows a full-screen connecting page. When shown, it clears the fader, removes friend and
 * challenge notifications, hides the tutorial, all popups, the header and the footer, and sets the
 * waiting label. Static helpers get the page through UIManager and either set its label and show
 * it, or change the label to the login failure text and hide the page after one second with a
 * coroutine. Update spins the loading icon while it is visible in the hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIConnectingPage : UIPage
{

    public Text tfConnectingLabel;

    [SerializeField]
    private GameObject loadingIcon;

    private float loadingRotZ;



    private void Reset()
    {
        // The child path must exist under this transform; if Find returns null, the GetComponent
        // call fails.
        this.tfConnectingLabel = this.transform.Find("content/tfConnectingLabel").GetComponent<Text>();
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        UIManager.Instance.Fader.FadeOut(0.0f);

        if (GolfNotification.NotificationsManager.Instance != null)
        {
            GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.FriendOnline);
            GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.FriendChallange);
            GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.ChallengeMatchStart);
        }

        UIManager.Instance.Hide<UITutorial>();
        UIManager.Instance.HideAll<UIPopup>();
        UIManager.Instance.Hide<UIHeader>();
        UIManager.Instance.Hide<UIFooter>();

        this.tfConnectingLabel.text = LocalizationManager.Instance.GetLocaleString("waiting_connecting");
    }

    public static void ShowConnectingMessage()
    {
        UIManager uiManager = UIManager.Instance;

        UIConnectingPage page = uiManager.Get<UIConnectingPage>();
        // The label is set before Show, and InvokeShowStart then writes the same waiting string
        // again.
        page.SetText(LocalizationManager.Instance.GetLocaleString("waiting_connecting"));

        uiManager.Show<UIConnectingPage>();
    }

    public static void CloseFacebookLoginErrorMessageWithDelay()
    {
        UIManager uiManager = UIManager.Instance;

        UIConnectingPage uiConnectingPage = uiManager.Get<UIConnectingPage>();
        uiConnectingPage.SetText(LocalizationManager.Instance.GetLocaleString("fb_login_failed"));
        // This does not show the page; it only changes the label and schedules the hide.
        uiConnectingPage.CloseAfterDelaySeconds(1.0f);
    }

    private void SetText(string text)
    {
		if (tfConnectingLabel != null){
			tfConnectingLabel.text = text;
		}
    }

    public void CloseAfterDelaySeconds(float delay)
    {
        StartCoroutine(this.CloseDelayed(delay));
    }

    private IEnumerator CloseDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        UIManager.Instance.Hide<UIConnectingPage>();
    }

    public override void PlayShowSound()
    {

    }

    public override void PlayHideSound()
    {

    }

    protected override void Update()
    {
        base.Update();

        if (this.loadingIcon.activeInHierarchy)
        {
            // Turns 150 degrees per second, so a 0.02 s frame adds 3 degrees. The modulo limits
            // each step, not the running total.
            this.loadingRotZ += (TimeManager.Instance.MasterSource.DeltaTime * 150) % 360;
            // The angle is negated, so the icon turns clockwise.
            this.loadingIcon.transform.eulerAngles = new Vector3(0.0f, 0.0f, -this.loadingRotZ);
        }
    }

}
