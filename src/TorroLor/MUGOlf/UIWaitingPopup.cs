/*
 * Shows a text message: Setup stores it, and the label is set from it when showing starts, so
 * Setup must be called before Show. Both sound overrides are empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TorroLor.MUGOlf
{
    public class UIWaitingPopup : UIPopup
    {
        public Text tfFeedback;

        private String message;

        /// <summary>
        /// A Setup call while the popup is shown does not change the label until the next show.
        /// </summary>
        public void Setup(String _str)
        {
            message = _str;
        }

        protected override void InvokeShowStart()
        {
            base.InvokeShowStart();

            this.tfFeedback.text = this.message;
        }

        protected override void InvokeHideEnd()
        {
            base.InvokeHideEnd();
        }

        public override void PlayShowSound()
        {
        }

        public override void PlayHideSound()
        {
        }
    }
}
