/*
 * Shows a rate prompt through UIManager: the static SetupAndShow fills the texts, the yes/no
 * callbacks and the notify flag on the returned instance. A button release runs the matching
 * callback and then hides the popup, and the back button counts as No. On show, the Android
 * background is turned on and the iOS one plus the listed items are turned off, whatever the
 * platform. When notify is set, the show and hide phases are passed on to GolfRateIt's appear and
 * disappear hooks.
 */
using UnityEngine.UI;

using System;

using UnityEngine;

namespace TorroLor.MUGOlf
{
    public class UIUserRatePopup : UIPopup
    {
        [SerializeField]
        private Text TfDescription;

        [SerializeField]
        private Text TfDescriptionAndroid;

        [SerializeField]
        private Text TfYesButtonLabel;

        [SerializeField]
        private Text TfNoButtonLabel;

        [SerializeField]
        private GameObject[] AndroidDisabledItems;

        [SerializeField]
        private GameObject bgInternalIOS;

        [SerializeField]
        private GameObject bgInternalAndroid;

        private Action yesCallback;
        private Action noCallback;
        private bool notify;

        /// <summary>
        /// Instance returned by the latest Show call, overwritten on each SetupAndShow.
        /// </summary>
        private static UIUserRatePopup reference;

        public static void SetupAndShow(string descriptionTag, string yesBtnTag, string noBtnTag, Action yesCallback, Action noCallback, bool notifyManager = false)
        {
            reference = UIManager.Instance.Show<UIUserRatePopup>();

            // The same description goes to both description fields.
            reference.TfDescription.text = descriptionTag;
            reference.TfDescriptionAndroid.text = descriptionTag;
            reference.TfYesButtonLabel.text = yesBtnTag;
            reference.TfNoButtonLabel.text = noBtnTag;
            reference.yesCallback = yesCallback;
            reference.noCallback = noCallback;
            reference.notify = notifyManager;
        }

        public override void OnBackButton()
        {
            this.OnBtNoRelease();
        }

        protected override void InvokeShowStart()
        {
            base.InvokeShowStart();

            bgInternalAndroid.SetActive(true);
            bgInternalIOS.SetActive(false);

            foreach (GameObject go in AndroidDisabledItems)
            {
                go.SetActive(false);
            }

            if (notify)
            {
                // Both appear hooks fire here, one after the other, at show start.
                GolfRateIt.Instance.OnPopupAppears();
                GolfRateIt.Instance.OnPopupAppeared();
            }
        }

        protected override void InvokeHideStart()
        {
            base.InvokeHideStart();

            if (notify)
            {
                // Disappears fires at hide start and Disappeared at hide end, so GolfRateIt sees
                // both phases.
                GolfRateIt.Instance.OnPopupDisappears();
            }
        }

        protected override void InvokeHideEnd()
        {
            base.InvokeHideEnd();
            if (notify)
            {
                GolfRateIt.Instance.OnPopupDisappeared();
            }
        }

        public void OnBtYesRelease()
        {
            // Presses during a show or hide animation are ignored, so the callback can't run
            // mid-transition.
            if (IsAnimating) return;

            // A null callback is allowed; the popup still hides.
            if (this.yesCallback != null)
            {
                this.yesCallback();
            }

            // The callback runs before Hide, while the popup is still shown.
            UIManager.Instance.Hide<UIUserRatePopup>();
        }

        public void OnBtNoRelease()
        {
            if (IsAnimating) return;

            if (this.noCallback != null)
            {
                this.noCallback();
            }

            UIManager.Instance.Hide<UIUserRatePopup>();
        }
    }
}
