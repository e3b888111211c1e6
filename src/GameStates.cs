/*
 * Defines the game's top-level states as GameState subclasses. Their OnEnter and OnExit run when
 * the game moves between login, the menu, a match, the lucky-shot mode and the reward screen. On
 * entry each state sets up the UI pages, music, input, camera and player it needs, and on exit it
 * undoes that setup. The playing states subscribe to StageManager's CurrentHoleAssigned on entry
 * and unsubscribe on exit. They also call the handler once directly, so the first hole is set up
 * without waiting for the event. The menu state leaves its page choice to a coroutine that waits
 * for session, user and preload data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorroLor.MUGOlf;

public class GameStateLogin : GameState
{
    public override void OnEnter()
    {
        // Clears the stage left from an earlier session, but only when players exist.
        if(GameManager.Instance.GetPlayers().Count > 0)
        GameManager.Instance.ClearStage();
    }

    public override void OnExit()
    {

    }
}

public class GameStateMenu : GameState
{
    public override void OnEnter ()
    {
        // Downloads start while the menu is up; the Rush and Standard playing states pause asset
        // bundles and resume them on exit.
        StageDownloadHelper.DownloadBundlesInBackground();

        // Pairs with LockUpdates in GameStatePlaying.OnEnter, so promotion updates are held only
        // during a match.
        GolfPromotions.Instance.UnlockUpdates();
        // In-game popups can still be open when returning from a match, so each one is hidden only
        // if it is active.
        if (UIManager.Instance.IsActiveInScene<UIPausePopup>()) {
            UIManager.Instance.Hide<UIPausePopup>();
        }

        if (UIManager.Instance.IsActiveInScene<UIOptionsInGamePopup>()) {
            UIManager.Instance.Hide<UIOptionsInGamePopup>();
        }

        if (UIManager.Instance.IsActiveInScene<UIQuitPopupInGame>()) {
            UIManager.Instance.Hide<UIQuitPopupInGame>();
        }

        UIManager.Instance.HideAll<UIFlyer>();
        
        // The off-game track is restarted only when it is not already playing, so coming back from
        // the reward screen keeps it running. A track that is fading out is stopped first.
        if(!GameAudioManager.Instance.IsPlayingMusic("music_offgame"))
        {
            if(GameAudioManager.Instance.IsFadingOutMusic()) GameAudioManager.Instance.StopMusic();

            GameAudioManager.Instance.PlayOffgameMusic("music_offgame", 1f, GameConstants.Instance.GameConstantsSO.OffgameMusicVolume);
        }

        if (UIManager.Instance.IsActiveInScene<UIMatchmaking>())
        {
            UIManager.Instance.Hide<UIMatchmaking>();
        }
        // The coroutine runs on GameManager's StartCoroutine, so it keeps running after OnEnter
        // returns.
        GameManager.Instance.StartCoroutine(EnterAndLoadMenu());
    }

    /// <summary>
    /// Disables gameplay, waits one frame, then waits for the session, user-info and preload flags
    /// in that order, checking each once per frame. There is no timeout, so if a flag never becomes
    /// true no menu page is shown.
    /// </summary>
    IEnumerator EnterAndLoadMenu ()
    {
        GameManager.Instance.SetPlayerEnabled (false);
        Manager<InputsManager>.Instance.SetInputEnabled (false);
        Manager<CameraManager>.Instance.SetGameplayCameraEnabled (false);

        yield return new WaitForEndOfFrame ();

        while (!GameManager.Instance.SessionStateArrived)
        {
            yield return new WaitForEndOfFrame ();
        }

        while (!GameManager.Instance.UserInfoArrived)
        {
            yield return new WaitForEndOfFrame();
        }

        while (!Preloader.PreloadEndOperation)
        {
            yield return new WaitForEndOfFrame();
        }

        //Turn off the loading before showing this page
        bool isTutorial = TutorialManager.Instance.IsInState (typeof (FirstGameplayTutorial));
        // During the first gameplay tutorial the loading pages stay up and no menu page is picked
        // here.
        if (!isTutorial) {
            UIManager.Instance.Hide<UIWaitConnectPopup>();
            UIManager.Instance.Hide<UIConnectingPage>();
            if (UICustomizationTabsPage.FirstShow && !TutorialManager.Instance.IsInTutorial())
            {
                UIManager.Instance.Show<UICustomizationTabsPage>();
                UIManager.Instance.Hide<UICustomizationTabsPage>();
            }

            // Only one page is shown. A launch from a friend-gift notification opens the Social
            // inbox, otherwise an open challenge room opens the room page, otherwise the main page
            // opens unless matchmaking is showing.
            if (FriendsRemoteNotifications.DidReceiveNotification &&
                FriendsRemoteNotifications.ReceivedType == FriendsRemoteNotifications.Type.FriendsGift &&
                PluginsUtils.GetStartNotificationType() == "friends_updates")
            {
                UISocialPage.SocialTab = UISocialPage.SocialTabs.Inbox;
                UIManager.Instance.Show<UISocialPage>().ToggleBackButton(false);
                // Called after the notification has been handled to open the inbox.
                FriendsRemoteNotifications.InvalidateData();
                
            }
            else if (FriendsManager.Instance != null && FriendsManager.Instance.Challenges != null && FriendsManager.Instance.Challenges.HasRoom)
            {
                UIManager.Instance.Show<UIRoomPage>();
            }
            else if (!UIManager.Instance.IsActiveInScene<UIMatchmaking>())
            {
                UIManager.Instance.Show<UIMain>();
            }
        }
    }

    public override void OnUpdate ()
    {
    }

    public override void OnExit ()
    {
        // Removes all menu UI, including header, footer and matchmaking, before the next state
        // takes over.
        UIManager.Instance.HideAll<UIPage>();
        UIManager.Instance.Hide<UIFooter>();
        UIManager.Instance.Hide<UIHeader>();
        UIManager.Instance.HideAll<UIMatchmaking>();
    }
}

/// <summary>
/// Base for the Rush, Standard and Tutorial states; it holds the setup shared by every normal
/// match.
/// </summary>
public class GameStatePlaying : GameState {

    public override void OnEnter() 
    {

        // Released again in the OnEnter of the menu and reward states.
        GolfPromotions.Instance.LockUpdates ();

        GameManager.Instance.Elements3DRef.OnPlayingEnter();

        // Each subscription here must be matched by the unsubscribe in OnExit. Otherwise the
        // handler keeps firing after the state is left, and every re-entry adds another
        // subscription.
        StageManager.Instance.CurrentHoleAssigned += OnStageManagerCurrentHoleAssigned;
        OnStageManagerCurrentHoleAssigned(true);

        //re-enable inputs
        Manager<InputsManager>.Instance.SetInputEnabled(true);
        Manager<CameraManager>.Instance.SetGameplayCameraEnabled(true);
        GameManager.Instance.SetPlayerEnabled(true);
        // True only while a GameStatePlaying is active; OnExit sets it back to false.
        AntiTimeCheatService.CanChangeTimeScale = true;
        GameManager.Instance.StartListeningChatPlaying();

    }

    public override void OnExit()
    {
        EffectsManager.Instance.ClearEffects();

        GameManager.Instance.ThePlayer.gameObject.SetActive(false);

        StageManager.Instance.CurrentHoleAssigned -= OnStageManagerCurrentHoleAssigned;

        UIManager.Instance.Hide<UIIngame>();

        MatchWithBotFirstGameplay.OnMatchFinished();
        FriendsManager.Instance.OnMatchFinished();
        AntiTimeCheatService.CanChangeTimeScale = false;
        GameManager.Instance.StopListeningChatPlaying();

    }

    /// <summary>
    /// Does nothing for a failed assignment. On success it reinitializes the camera, enables the
    /// player, moves players to the hole's start, clears the sudden-death flag and tells analytics.
    /// </summary>
    protected virtual void OnStageManagerCurrentHoleAssigned (bool success)
    {
        if (!success) 
            return;

        Manager<CameraManager>.Instance.Initialize();
    
        GameManager.Instance.SetPlayerEnabled(true);

        GameManager.Instance.MovePlayersToStartPositionInCurrentHole();

        GameManager.Instance.SuddenDeathTimerEnded = false;
        GolfAnalytics.Instance.OnNextHoleAssigned();
    }

}

/// <summary>
/// Adds pausing of asset-bundle downloads for the length of the match, and clears IsStartedPlaying
/// on exit.
/// </summary>
public class GameStatePlayingRush : GameStatePlaying
{
    public override void OnEnter()
    {
        base.OnEnter();
        AssetBundleDownloadsManager.PauseAssetBundles();
        GameManager.Instance.Elements3DRef.OnPlayingEnter();
    }

    public override void OnUpdate()
    {

    }

    public override void OnExit()
    {
        base.OnExit();
        GameManager.Instance.IsStartedPlaying = false;
        AssetBundleDownloadsManager.ResumeAssetBundles();
    }
}

/// <summary>
/// Same extra steps as the Rush state: bundles are paused on entry, and on exit they are resumed
/// and IsStartedPlaying is cleared.
/// </summary>
public class GameStatePlayingStandard : GameStatePlaying
{
    public override void OnEnter()
    {
        base.OnEnter();
        AssetBundleDownloadsManager.PauseAssetBundles();
        GameManager.Instance.Elements3DRef.OnPlayingEnter();
    }

    public override void OnUpdate()
    {

    }

    public override void OnExit()
    {
        base.OnExit();
        GameManager.Instance.IsStartedPlaying = false;
        AssetBundleDownloadsManager.ResumeAssetBundles();
    }
}

/// <summary>
/// Uses the GameStatePlaying behaviour unchanged.
/// </summary>
public class GameStatePlayingTutorial : GameStatePlaying
{
}


/// <summary>
/// Derives from GameState rather than GameStatePlaying. It starts the match itself, does not lock
/// promotions or re-enable input, and its hole handler does not move players to the start.
/// </summary>
public class GameStatePlayingLuckyShot : GameState
{
    public override void OnEnter()
    {
        GameManager.Instance.StartMatch();

        // Moving objects get the match time here; OnExit calls OnMatchEnded to end them.
        Manager<MovingOBJManager>.Instance.OnMatchStart(GameManager.Instance.MatchTime);

        GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.FriendOnline);

        GameManager.Instance.Elements3DRef.OnPlayingEnter();

        StageManager.Instance.CurrentHoleAssigned += OnStageManagerCurrentHoleAssigned;
        OnStageManagerCurrentHoleAssigned(true);

        //re-enable inputs
        Manager<CameraManager>.Instance.SetGameplayCameraEnabled(true);
        GameManager.Instance.SetPlayerEnabled(true);
        
    }

    public override void OnExit()
    {
        Manager<MovingOBJManager>.Instance.OnMatchEnded();

        StageManager.Instance.CurrentHoleAssigned -= OnStageManagerCurrentHoleAssigned;
        EffectsManager.Instance.ClearEffects();

        GameManager.Instance.ThePlayer.gameObject.SetActive(false);

        FriendsManager.Instance.OnMatchFinished();

        UIManager.Instance.Hide<UILuckyShotInGamePage>();

    }

    protected virtual void OnStageManagerCurrentHoleAssigned(bool success)
    {
        if (!success)
            return;

        Manager<CameraManager>.Instance.Initialize();

        GameManager.Instance.SetPlayerEnabled(true);

        GameManager.Instance.SuddenDeathTimerEnded = false;
        GolfAnalytics.Instance.OnNextHoleAssigned();
    }
}

public class GameStateReward : GameState
{
    public override void OnEnter()
    {
        // HideAll closes every instance of each in-game popup that is left over from the match.
        UIManager.Instance.HideAll<UIPausePopup>();
        UIManager.Instance.HideAll<UIOptionsInGamePopup>();
        UIManager.Instance.HideAll<UIQuitPopupInGame>();

        GolfPromotions.Instance.UnlockUpdates();

        // Accesses FriendsManager.Instance.Challenges without null checks, unlike the menu state,
        // so both must exist here. When a room is open, the room page is marked as reached from
        // the reward page, and last match results are updated; OnExit clears them.
        if (FriendsManager.Instance.Challenges.HasRoom)
        {
            UIRoomPage.FromRewardPage = true;
            FriendsManager.Instance.Challenges.UpdateLastMatchResults();
            UIManager.Instance.Show<UIRoomPage>();
        }
        else
        {
            UIManager.Instance.Show<UIRewardPage>();
        }

        UIManager.Instance.HideAll<UIFlyer>();
        

        if(!GameAudioManager.Instance.IsPlayingMusic("music_offgame"))
        {
			GameAudioManager.Instance.PlayOffgameMusic("music_offgame", 1.5f, GameConstants.Instance.GameConstantsSO.OffgameMusicVolume);
		}
        GameManager.Instance.Elements3DRef.OnPlayingEnter ();
        // Turns off the main camera while the reward or room page shows.
        Manager<CameraManager> .Instance.MainCamera.enabled = false;

        SendEndMatchAchievementEvent();
    }

    /// <summary>
    /// Reports the last match to the achievements system as a match_end event. For example, a won
    /// match finished at rank 1 sends win = 1 and rank = 1; isFriendChallange is sent as a bool.
    /// LastMatchResults and its TierCfg must be non-null.
    /// </summary>
    public void SendEndMatchAchievementEvent()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        MatchResultsData lastMatch = GameManager.Instance.LastMatchResults;

        param.Add("win", lastMatch.WonGame ? 1 : 0);
        param.Add("tierNum", lastMatch.TierCfg.ID);
        param.Add("tierMode", (int)lastMatch.GamePlayType);
        param.Add("isFriendChallange", GameManager.Instance.IsFriendMatch);
        param.Add("rank", lastMatch.PlayerRank);
        param.Add("xpWon", lastMatch.XpEarned);
        param.Add("winnings", lastMatch.Winnings);
        
        AchievementsManager.Instance.AchievementEvent<match_end>(param);
    }

    public override void OnUpdate() 
    {

    }

    public override void OnExit ()
    {

        // Also cleared by the Rush and Standard OnExit; cleared again here after the reward
        // screen.
        GameManager.Instance.IsStartedPlaying = false;

        Manager<MovingOBJManager>.Instance.OnMatchEnded();

        FriendsManager.Instance.Challenges.ClearLastMatchResults();
    }
    
}
