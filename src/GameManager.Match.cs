using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// GameManager's match part: its players, clock, countdown, rank, results, and leaving it.
public partial class GameManager
{
    public const int COUNTDOWN_DURATION_MS = 3000;

    public GolfPlayer ThePlayer;
    [SerializeField]
    private GolfPlayer opponentPrefab;

    private List<GolfPlayer> opponents = new List<GolfPlayer>();

    public MatchTime MatchTime { get; private set; }
    public IngameRankManager RankManager { get; private set; } = new IngameRankManager();
    public bool IsInCountDown { get; private set; }
    public bool IsInPauseMenu { get; set; }
    public bool SuddenDeathTimerEnded { get; set; }
    public MatchResultsData LastMatchResults { get; private set; }
    public List<PlayerLeftInfo> PlayerThatHaveLeft = new List<PlayerLeftInfo>();

    public List<GolfPlayer> GetPlayers()
    {
        return opponents;
    }

    public GolfPlayer GetPlayerById(uint id)
    {
        if (ThePlayer.ID == id)
        {
            return ThePlayer;
        }
        return opponents.Find(p => p.ID == id);
    }

    public void ClearPlayers()
    {
        for (int i = 0; i < opponents.Count; i++)
        {
            Destroy(opponents[i].gameObject);
        }
        opponents.Clear();
        PlayerThatHaveLeft.Clear();
    }

    public void SetPlayerEnabled(bool enabled)
    {
        ThePlayer.gameObject.SetActive(enabled);
        for (int i = 0; i < opponents.Count; i++)
        {
            opponents[i].gameObject.SetActive(enabled);
        }
    }

    public void DisableAllBotAi()
    {
        for (int i = 0; i < opponents.Count; i++)
        {
            opponents[i].DisableBotAI();
        }
    }

    public void ClearStage()
    {
        StageManager.Instance.AllHolesLoaded -= OnMatchHolesLoaded;
        StageManager.Instance.Unload();
        DisableAllBotAi();
        ClearPlayers();
    }

    /// <summary>
    /// Quick play: the selected mode (classic if none) in the highest tier of that mode the player's
    /// level unlocks, through the tiers page's fee check and queue.
    /// </summary>
    public void StartGame()
    {
        if (SelectedGameplayType == GameplayTypes.none)
        {
            SelectedGameplayType = GameplayTypes.standard;
        }
        TierConfig chosen = null;
        foreach (TierConfig tierConfig in ConfigurationManager.Instance.TiersConfigs.TiersConfigByID.Values)
        {
            if (tierConfig.GameplayType == SelectedGameplayType && tierConfig.LevelLock <= PlayerData.Instance.ActivityDetails.Level
                && (chosen == null || tierConfig.ScrollIdx > chosen.ScrollIdx))
            {
                chosen = tierConfig;
            }
        }
        UIManager.Instance.Get<UITiersPage>().OnBtPlayRelease(chosen.ID);
    }

    /// <summary>
    /// The server put the player in a match: set up its players and load its holes.
    /// </summary>
    public void StartGame(golf.match_start match)
    {
        ClearPlayers();
        GolfNetworkManager.Instance.ClientID = match.match_id;
        for (int i = 0; i < match.players.Count; i++)
        {
            golf.golf_player player = match.players[i];
            if (player.id == match.match_id)
            {
                ThePlayer.InitializeThePlayer(player.id, player.user_id);
                ThePlayer.SetStartPosition(i);
            }
            else
            {
                GolfPlayer opponent = Instantiate(opponentPrefab, ThePlayer.transform.parent);
                opponent.InitializeOpponentData(player.id, player.display_name, true, player.user_id);
                opponent.SetStartPosition(i);
                opponents.Add(opponent);
            }
        }
        IsStartedPlaying = true;
        // The equipped ball powers are used in this match: each one owned is spent (perk request).
        foreach (BallPowerData power in BallPowerManager.Instance.GetEquippedBallPowers())
        {
            BallPowerManager.Instance.ConsumeBallPower(power.Id);
        }
        StageManager.Instance.AllHolesLoaded += OnMatchHolesLoaded;
        StageManager.Instance.Load(match.holes.ToArray());
    }

    private void OnMatchHolesLoaded(bool success)
    {
        StageManager.Instance.AllHolesLoaded -= OnMatchHolesLoaded;
        if (!success)
        {
            return;
        }
        UIManager.Instance.Hide<UIMatchmaking>();
        StartMatch();
        State.ChangeState(SelectedGameplayType == GameplayTypes.rush ? GameState.GameStateTypes.PlayingRush : GameState.GameStateTypes.PlayingStandard);
        Manager<MovingOBJManager>.Instance.OnMatchStart(MatchTime);
        UIManager.Instance.Show<UIIngame>();
    }

    public void StartMatch()
    {
        MatchTime = new MatchTime();
        MatchTime.Initialize();
        RankManager.Initialize();
        SuddenDeathTimerEnded = false;
        StartCoroutine(CountDown());
    }

    private IEnumerator CountDown()
    {
        IsInCountDown = true;
        yield return new WaitForSeconds(COUNTDOWN_DURATION_MS * 0.001f);
        IsInCountDown = false;
    }

    public bool IsPlaying()
    {
        GameState.GameStateTypes state = CurrentGameState;
        return state == GameState.GameStateTypes.Playing || state == GameState.GameStateTypes.PlayingRush || state == GameState.GameStateTypes.PlayingStandard
            || state == GameState.GameStateTypes.PlayingTutorial || state == GameState.GameStateTypes.PlayingLuckyShot;
    }

    public bool IsStartCameraAnimationActive()
    {
        return IsInCountDown;
    }

    public float GetMatchTime()
    {
        return MatchTime != null ? MatchTime.MatchTimeMS : 0f;
    }

    /// <summary>
    /// The player, and the opponents on the player's hole that have not played it yet (in rush the others go on alone).
    /// </summary>
    public void MovePlayersToStartPositionInCurrentHole()
    {
        ThePlayer.MoveToSpawnPoint();
        for (int i = 0; i < opponents.Count; i++)
        {
            if (opponents[i].HoleCounter == ThePlayer.HoleCounter && opponents[i].ShotsCount == 0)
            {
                opponents[i].MoveToSpawnPoint();
            }
        }
    }

    public void UpdateLastMatchResults(int rank, int boxId, List<golf.user_info_update> progressionUpdates)
    {
        TierConfig tierConfig = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[CurrentSelectedTierId];
        MatchResultsData results = new MatchResultsData();
        results.TierCfg = tierConfig;
        results.GamePlayType = SelectedGameplayType;
        results.PlayerRank = rank;
        results.WonGame = rank == 1;
        results.BoxEarned = boxId;
        results.XpEarned = rank - 1 < tierConfig.RewardXpWin.Length ? tierConfig.RewardXpWin[rank - 1] : 0;
        GameActivityUserDetails activity = PlayerData.Instance.ActivityDetails;
        results.PrevLevel = activity.Level;
        activity.IncreaseXp(results.XpEarned);
        Dictionary<int, XpProgressionConfig> levels = ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary;
        while (levels.ContainsKey(activity.Level + 1) && activity.Xp >= levels[activity.Level].XpNeededForNextLevel)
        {
            activity.SetXp(activity.Xp - levels[activity.Level].XpNeededForNextLevel);
            activity.IncreaseLevel();
        }
        results.NewLevel = activity.Level;
        results.IsLevellingUp = results.NewLevel > results.PrevLevel;
        for (int i = 0; i < progressionUpdates.Count; i++)
        {
            if (progressionUpdates[i].type == golf.user_info_update.type_enum.SOFT_CURRENCY)
            {
                results.Winnings += progressionUpdates[i].delta_amount;
            }
        }

        RankManager.UpdateUsersRank();
        for (int i = 0; i < RankManager.OrdererPlayers.Count; i++)
        {
            GolfPlayer player = RankManager.OrdererPlayers[i];
            PlayerInRankData playerRank = new PlayerInRankData();
            playerRank.Player = player;
            playerRank.PlayerID = player.ID;
            playerRank.PlayerNickName = player.PlayerDisplayName;
            playerRank.PlayerLongUserId = player.LongUserId;
            playerRank.rank = player.IsPlayer() ? rank : i + 1;
            playerRank.score = player.TotalScore;
            playerRank.time = player.HoleInTime;
            results.Ranks.Add(playerRank);
        }
        LastMatchResults = results;
    }

    public void EndGame()
    {
        MatchTime.Pause();
        DisableAllBotAi();
        State.ChangeState(GameState.GameStateTypes.Reward);
    }

    /// <summary>
    /// Leaves the match being formed (queue, players, stage loading).
    /// </summary>
    public void LeaveMatch()
    {
        IsStartedPlaying = false;
        ClearStage();
    }

    public void LeaveMatchDelayed()
    {
        OnLeaveGameQueue.Send();
        float maxWait = ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("maxExitTierTime", .5f);
        StartCoroutine(LeaveMatchAfter(Mathf.Min(GolfNetworkManager.Instance.GetRawRTT() * 0.001f, maxWait)));
    }

    private IEnumerator LeaveMatchAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (!IsStartedPlaying)
        {
            LeaveMatch();
        }
    }

    /// <summary>
    /// Leaves the match being played (the server is told) and goes back to the menu.
    /// </summary>
    public void QuitGame(bool showQuitFeedback, bool withFade = false)
    {
        if (IsStartedPlaying)
        {
            OnLeaveGameQueue.Send();
        }
        if (showQuitFeedback)
        {
            UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("feedback_match_quit"), false);
            UIManager.Instance.Show<UIFeedbackMessage>();
        }
        if (withFade)
        {
            StartCoroutine(QuitGameAfterFade());
        }
        else
        {
            QuitGameInstantly(false);
        }
    }

    private IEnumerator QuitGameAfterFade()
    {
        UIManager.Instance.Fader.FadeIn(0.2f, Color.black);
        yield return new WaitForSeconds(0.2f);
        QuitGameInstantly(false);
        UIManager.Instance.Fader.FadeOut(0.2f);
    }

    /// <summary>
    /// Back to the menu at once; keepMatchSelection keeps the tier and mode (to play again).
    /// </summary>
    public void QuitGameInstantly(bool keepMatchSelection)
    {
        StopAllCoroutines();
        IsInCountDown = false;
        IsInPauseMenu = false;
        IsStartedPlaying = false;
        ClearStage();
        if (!keepMatchSelection)
        {
            SelectedGameplayType = GameplayTypes.none;
        }
        State.ChangeState(GameState.GameStateTypes.Menu);
    }

    /// <summary>
    /// The server moves the match on: in classic every player goes to the next hole, in rush the player
    /// it names (a bot this client plays goes on alone, from its spawn point).
    /// </summary>
    public void OnNextHole(uint playerId)
    {
        GolfPlayer player = GetPlayerById(playerId);
        if (SelectedGameplayType == GameplayTypes.rush && player != null && player != ThePlayer)
        {
            player.UpdateHoleCounter();
            player.MoveToSpawnPoint();
            player.StopMoving(true);
            return;
        }
        ThePlayer.UpdateHoleCounter();
        if (SelectedGameplayType != GameplayTypes.rush)
        {
            for (int i = 0; i < opponents.Count; i++)
            {
                opponents[i].UpdateHoleCounter();
            }
        }
        StageManager.Instance.LoadNextHole();
    }
}
