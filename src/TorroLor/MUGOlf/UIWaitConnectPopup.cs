/*
 * Shows a connecting or updating message with a spinning icon. The static helpers fill the label
 * with a localized string and show the popup, except the login-failure helper, which only swaps
 * the text and hides the popup a second later. While shown, the popup waits for the invite-login
 * popup to finish hiding and then stops the shop particles; when this popup starts hiding, it
 * plays those particles again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TorroLor.MUGOlf
{
    public class UIWaitConnectPopup : UIPopup
    {
        public Text TfConnectingLabel;
        [SerializeField]
        private GameObject loadingIcon;

        private float loadingRotZ;

        protected override void InvokeShowStart()
        {
            // The handler is subscribed on every show and removes itself in OnHideEnd after the
            // invite-login popup's next hide end.
            UIManager.Instance.Get<UIFacebookInviteLoginPopup>().HideEnd += OnHideEnd;
            base.InvokeShowStart();
        }

        private void OnHideEnd(UIObject obj)
        {
            UIManager.Instance.Get<UIFacebookInviteLoginPopup>().HideEnd -= OnHideEnd;
            Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);
        }

        protected override void InvokeHideStart()
        {
            base.InvokeHideStart();
            Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
        }

        public static void ShowUpdatingMessage()
        {
            UIWaitConnectPopup popup = UIManager.Instance.Get<UIWaitConnectPopup>();
            popup.SetText(LocalizationManager.Instance.GetLocaleString("update_config_file"));
            UIManager.Instance.Show<UIWaitConnectPopup>();
        }

        public static void ShowConnectingMessage()
        {
            UIWaitConnectPopup popup = UIManager.Instance.Get<UIWaitConnectPopup>();
            popup.SetText(LocalizationManager.Instance.GetLocaleString("waiting_connecting"));
            UIManager.Instance.Show<UIWaitConnectPopup>();
        }

        public static void CloseFacebookLoginErrorMessageWithDelay()
        {
            // Does not call Show: it changes the label and schedules a hide after 1 second.
            UIWaitConnectPopup popup = UIManager.Instance.Get<UIWaitConnectPopup>();
            popup.SetText(LocalizationManager.Instance.GetLocaleString("fb_login_failed"));
            popup.CloseAfterDelaySeconds(1f);
        }

        private void SetText(string text)
        {
            // The text is skipped when no label is assigned.
            if (TfConnectingLabel != null)
            {
                TfConnectingLabel.text = text;
            }
        }

        public void CloseAfterDelaySeconds(float delay)
        {
            // The coroutine runs on this component, so Unity requires the popup's GameObject to be
            // active when this is called.
            StartCoroutine(CloseDelayed(delay));
        }

        private IEnumerator CloseDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);
            UIManager.Instance.Hide<UIWaitConnectPopup>();
        }

        public override void PlayHideSound()
        {

        }

        public override void PlayShowSound()
        {

        }

        private void Reset()
        {
        }

        protected override void Update()
        {
            base.Update();
            if (loadingIcon.activeInHierarchy)
            {
                // Adds 150 degrees per second of master-clock time. Because * and % evaluate left
                // to right, the modulo applies to the per-frame step; for example, 0.02 s adds 3
                // degrees. The angle is negated when it is applied to the icon.
                loadingRotZ += TimeManager.Instance.MasterSource.DeltaTime * 150 % 360;
                loadingIcon.transform.eulerAngles = new Vector3(0, 0, -loadingRotZ);
            }
        }
    }
}
