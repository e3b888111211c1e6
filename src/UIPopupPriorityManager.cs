/*
 * Picks which offgame popup to open, one priority check at a time, on each Update call. Init must
 * run first, because it caches the main page and popup system and fills checks in priority order.
 * Update returns early unless a GameManager exists, play is offgame and no lucky-shot page is
 * pending or active. It then walks checks, ending the pass once the main page is hidden or a
 * popup, native popup or tutorial is active. Received session, configuration and bonus data set
 * the fields the checks read, and checks clear their flags after showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using golf;
using TorroLor.MUGOlf;

public class UIPopupPriorityManager {
   private UIMain uiMain;
   private UIPopupSystem uiPopupSystem;
   //data
   private session_state session_state_data;
   private configuration_changed configuration_changed_data;
   //variables
   private int promoPopUpsShownQty;
   private bool canUpgradeGamePrize;
   private bool firstSessionGiftAvailable;
   private bool showFacebookInviteLogin;
   private bool areThereActiveNativePopups;
   
   /// <summary>
   /// List order is priority order: because Update stops at the first blocker, an earlier check
   /// that opens a popup holds back every later one.
   /// </summary>
   private List<Action> checks = new List<Action>();
   
   /// <summary>
   /// True only while an unhandled configuration_changed message announces a newer version than the
   /// one in use, e.g. 12 against 10; a null message gives false.
   /// </summary>
   private bool ConfigurationNeedUpdate {
     get {
       if (configuration_changed_data != null) {
         int client_version = ConfigurationManager.Instance.GetUsedConfigurationVersion();
         if (configuration_changed_data.new_configuration_version > client_version) {
           return true;
         }
       }
       return false;
     }
   }
   
   /// <summary>
   /// Returns -1 when there is no session state or no upgrade bonus; CheckUpgradeGamePrize treats a
   /// negative value as nothing to show, while 0 passes.
   /// </summary>
   private int UpgradeGamePrize {
     get {
       if (session_state_data != null && session_state_data.upgrade_bonus != null) {
         return session_state_data.upgrade_bonus.delta_amount;
       }
       return -1;
     }
   }
   
   /// <summary>
   /// Reads and writes session_state_data without a null check, so OnSessionStateReceived must have
   /// run before CheckUpgradeGameInvite uses it.
   /// </summary>
   private bool UpgradeGameInvite {
     get {
       return session_state_data.is_client_update_available;
     }
     set {
       session_state_data.is_client_update_available = value;
     }
   }
   
   public void Init() {
      uiMain = UIManager.Instance.Get<UIMain>();
      uiPopupSystem = UIManager.Instance.GetSystem<UIPopup>() as UIPopupSystem;
      checks.Add(CheckUpdateConfigNeeded);
      checks.Add(CheckUpgradeGameInvite);
      checks.Add(CheckUpgradeGamePrize);
      checks.Add(CheckNewsFeedUrgent);
      checks.Add(CheckPromotionPopup);
      checks.Add(CheckFacebookInvitePrize);
      checks.Add(CheckRateIt);
      checks.Add(CheckFacebookInviteLogin);
      checks.Add(CheckLeaderboardPrize);
   }
   
   public void Update() {
      if (!GameManager.Instance) {
         return;
      }
      if (!GameManager.Instance.IsOffgame) {
         return;
      }
      if (Preloader.showLuckyShotAtStartup || UIManager.Instance.IsActiveInScene<UILuckyShotInGamePage>()) {
         return;
      }
      // These two run ahead of checks with their own blocking tests; the gift is tried only while
      // the daily-bonus flag is set.
      CheckFacebookLoginPrize();
      if (firstSessionGiftAvailable) {
         CheckFirstSessionGift();
      }
      for (int i = 0; i < checks.Count; i++) {
         // Blockers are recomputed before every check because the previous check may have just
         // opened a popup; this call also raises or removes the input blocker.
         UpdateNativePopupsCheckField();
         bool mainPageHidden = !uiMain.gameObject.activeInHierarchy;
         bool popupsActive = uiPopupSystem.ActivePopupsCount > 0;
         bool inTutorial = TutorialManager.Instance.IsInTutorial();
         if (mainPageHidden || popupsActive || areThereActiveNativePopups || inTutorial) {
            // If the main page is visible but covered, GolfRateIt is told; the return then skips
            // all remaining checks until a later Update.
            if (uiMain.gameObject.activeInHierarchy) {
               if (popupsActive || areThereActiveNativePopups || inTutorial) {
                  GolfRateIt.Instance.OnMainPagePopupShown();
               }
            }
            return;
         }
         checks[i]();
      }
   }
   
   private void UpdateNativePopupsCheckField() {
      bool nativePopupsActive = GolfNewsfeed.Instance.IsShowingNewsfeed || GolfNewsfeed.Instance.IsWaitingForUrgentToAppear || GolfRateIt.Instance.IsShowingNativePopup;
      // Acting only on a change shows or hides UIInputBlockingPopup once per transition instead of
      // on every call.
      if (areThereActiveNativePopups != nativePopupsActive) {
         areThereActiveNativePopups = nativePopupsActive;
         if (areThereActiveNativePopups) {
            UIManager.Instance.Show<UIInputBlockingPopup>();
         } else {
            UIManager.Instance.Hide<UIInputBlockingPopup>();
         }
      }
   }
   
   public void OnSessionStateReceived(session_state session_state_data) {
      // A new session resets the promo counter, re-arms the upgrade prize and drops any pending
      // Facebook invite-login request.
      promoPopUpsShownQty = 0;
      this.session_state_data = session_state_data;
      canUpgradeGamePrize = true;
      showFacebookInviteLogin = false;
      // A positive bonus delta is spent: type value 6 uses hard currency, any other soft, e.g.
      // delta 50 of type 6 calls SpendHardCurrency(50).
      if (session_state_data.upgrade_bonus != null && session_state_data.upgrade_bonus.delta_amount > 0) {
         if (session_state_data.upgrade_bonus.type == (user_info_update.type_enum)6) {
            PlayerData.Instance.CurrenciesData.SpendHardCurrency(session_state_data.upgrade_bonus.delta_amount);
         } else {
            PlayerData.Instance.CurrenciesData.SpendSoftCurrency(session_state_data.upgrade_bonus.delta_amount);
         }
      }
   }
   
   public void OnConfigurationChangedReceived(configuration_changed data) {
      configuration_changed_data = data;
   }
   
   public void OnDailyBonusReceived() {
      firstSessionGiftAvailable = true;
   }
   
   public void ShowFacebookInviteLogin() {
      showFacebookInviteLogin = true;
   }
   
   private void CheckFacebookLoginPrize() {
      // Repeats Update's blocker tests for the main page, popups and native popups, since this
      // runs before that loop.
      if (!uiMain.gameObject.activeInHierarchy) {
         return;
      }
      if (uiPopupSystem.ActivePopupsCount > 0) {
         return;
      }
      if (areThereActiveNativePopups) {
         return;
      }
      if (!PlayerData.Instance.FacebookLoginPrize.IsAvailable) {
         return;
      }
      UIGenericPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("gift_facebook_login_title"), string.Empty, PlayerData.Instance.FacebookLoginPrize.Amount, true, 0, true);
      UIManager.Instance.Show<UIGenericPrizePopup>();
      PlayerData.Instance.InvalidateFacebookLoginPrize();
   }
   
   private void CheckFacebookInvitePrize() {
      if (!PlayerData.Instance.FacebookReferralPrize.IsAvailable) {
         return;
      }
      UIManager.Instance.Show<UIFacebookInviteRewardPopup>();
      PlayerData.Instance.InvalidateFacebookInvitePrize();
   }
   
   private void CheckFacebookInviteLogin() {
      if (!uiMain.gameObject.activeInHierarchy) {
         return;
      }
      if (uiPopupSystem.ActivePopupsCount > 0) {
         return;
      }
      if (areThereActiveNativePopups) {
         return;
      }
      if (!showFacebookInviteLogin) {
         return;
      }
      // The request is one-shot: it is cleared after the popup opens, and only
      // ShowFacebookInviteLogin sets it again.
      GolfAnalytics.Instance.OnLoginIncentivizationShown();
      UIManager.Instance.Show<UIFacebookInviteLoginPopup>();
      showFacebookInviteLogin = false;
   }
   
   private void CheckNewsFeedUrgent() {
      if (GolfVideoAds.Instance.InterstitialWasShownAfterLastMatch) {
         return;
      }
      if (GolfNewsfeed.Instance != null && GolfNewsfeed.Instance.ParametersCheckIsAllowed() && !GolfNewsfeed.Instance.OneUrgentNewsfeedHasBeenShown && GolfNewsfeed.Instance.AreThereShowableUrgents()) {
         GolfNewsfeed.Instance.ShowUrgentBoard();
      }
   }
   
   private void CheckRateIt() {
      if (GolfRateIt.Instance != null) {
         GolfRateIt.Instance.ShowPopupOnConditions();
      }
   }
   
   private void CheckUpdateConfigNeeded() {
      if (!ConfigurationNeedUpdate || ConfigurationManager.IsUploadingConfig) {
         return;
      }
      // Clearing the message after requesting the check runs it once per message; during a config
      // upload it is retried later.
      ConfigurationManager.Instance.CheckConfigurationFile();
      configuration_changed_data = null;
   }
   
   private void CheckUpgradeGameInvite() {
      if (!UpgradeGameInvite) {
         return;
      }
      string title = LocalizationManager.Instance.GetLocaleString("upgrade_title");
      string description = LocalizationManager.Instance.GetLocaleString("upgrade_prize_descr");
      string footer = LocalizationManager.Instance.GetLocaleString("upgrade_footer");
      int cashReward = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("upgradeCashReward", 0);
      UIManager.Instance.Show<UIUpgradeGamePopup>().SetupPopup(true, title, description, footer, cashReward, true, 3);
      // Writing false back into the session state means the invite appears once per received
      // session state.
      UpgradeGameInvite = false;
   }
   
   private void CheckUpgradeGamePrize() {
      if (!canUpgradeGamePrize) {
         return;
      }
      if (UpgradeGamePrize < 0) {
         return;
      }
      UIGenericPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("upgrade_prize_title"), string.Empty, UpgradeGamePrize, true, 3, true);
      UIManager.Instance.Show<UIGenericPrizePopup>();
      canUpgradeGamePrize = false;
   }
   
   private void CheckFirstSessionGift() {
      bool mainPageHidden = !uiMain.gameObject.activeInHierarchy;
      bool popupsActive = uiPopupSystem.ActivePopupsCount > 0;
      if (mainPageHidden || popupsActive || areThereActiveNativePopups) {
         return;
      }
      session_state.daily_bonus_enum bonusType = session_state_data.daily_bonus_type;
      int bonusQuantity = session_state_data.daily_bonus_quantity;
      // Needs session_state_data from OnSessionStateReceived; the fourth argument is true only
      // when the bonus type equals enum value 2.
      UIGenericPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("gift_first_session_gift"), string.Empty, bonusQuantity, bonusType == (session_state.daily_bonus_enum)2, 2, true);
      UIManager.Instance.Show<UIGenericPrizePopup>();
      firstSessionGiftAvailable = false;
   }
   
   private void CheckPromotionPopup() {
      if (GolfNewsfeed.Instance != null) {
         // Promos wait while the newsfeed is busy or has a showable urgent, so urgent news takes
         // precedence.
         if (GolfNewsfeed.Instance.IsWaitingForUrgentToAppear || GolfNewsfeed.Instance.IsShowingNewsfeed) {
            return;
         }
         if (GolfNewsfeed.Instance.ParametersCheckIsAllowed() && GolfNewsfeed.Instance.AreThereShowableUrgents()) {
            return;
         }
      }
      if (LoginManager.Instance.PlayerLoginData.offlineMode) {
         return;
      }
      string promoId = GolfPromotions.Instance.GetNextShowablePromoPopup();
      if (string.IsNullOrEmpty(promoId)) {
         return;
      }
      // The counter grows only when a promo is shown; with a maximum of 2, a third promo is
      // skipped until a new session state.
      if (promoPopUpsShownQty < ConfigurationManager.Instance.GetMaxPromoPopupsPerSession()) {
         promoPopUpsShownQty++;
         GolfPromotions.Instance.ShowPromoPanel(promoId);
         GolfPromoBadgeManager.Instance.OnPromoActivation(promoId);
      }
   }
   
   private void CheckLeaderboardPrize() {
      if (Manager<LeaderboardsManager>.Instance.SomeAwardForMe && !UIManager.Instance.Get<UIOpenBoxPage>().gameObject.activeSelf) {
         // The award flag is cleared before showing, so the prize popup opens once per flag, and
         // never while UIOpenBoxPage is active.
         Manager<LeaderboardsManager>.Instance.SomeAwardForMe = false;
         UIManager.Instance.Show<UILeaderboardPrizePopup>();
      }
   }
}
