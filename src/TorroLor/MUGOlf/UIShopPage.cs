/*
 * Shows the store as a page. On show it brings up the footer, fetches and caches the shop popup on
 * first use, turns off the popup's added footer, shows the popup and selects the store tab; hiding
 * the page also hides the popup. The empty sound overrides mean the page plays no show or hide
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroLor.MUGOlf
{
    public class UIShopPage : UIPage
    {
        private UIFooter uiFooter;
        private UIShopPopup shopPopup;

        #region BaseClass
        protected override void InvokeShowStart()
        {
            base.InvokeShowStart();
            uiFooter = UIManager.Instance.Show<UIFooter>();
            if (shopPopup == null)
            {
                shopPopup = UIManager.Instance.Get<UIShopPopup>();
            }
            shopPopup.ToggleAddedFooter(false);
            UIManager.Instance.Show<UIShopPopup>();
            this.uiFooter.SelectButton(FooterButtonIds.STORE);
        }

        protected override void InvokeHideEnd()
        {
            UIManager.Instance.Hide<UIShopPopup>();
            base.InvokeHideEnd();
        }

        public override void PlayHideSound()
        {
        }

        public override void PlayShowSound()
        {
        }
        #endregion
    }
}
