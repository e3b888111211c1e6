using System.Collections.Generic;
using golf;
using TorroLor.MUGOlf;
using UnityEngine;

/// <summary>
/// The lucky (golden) shot: its status from the server (free shot and its timer, prize sets, prizes
/// already won), the lucky-shot game, the disc the ball stops in sent to the server, and the prize
/// it answers with shown and credited.
/// </summary>
public class LuckyShotManager : MonoBehaviour
{
    public static LuckyShotManager Instance;

    private lucky_shot_status status = new lucky_shot_status();
    private bool playing;
    private bool shotIsFree;
    private bool waitingResult;
    private bool shotTaken;

    void Awake()
    {
        Instance = this;
    }

    public bool IsFreeShotAvailable
    {
        get { return status.free_shot_available; }
    }

    public bool LuckyShotButtonHasBadge
    {
        get { return status.has_badge; }
    }

    public float TimeReceivedToNextShot { get; private set; }

    // Premium prizes not won yet.
    public int AvailablePrizes
    {
        get
        {
            int available = 0;
            foreach (int won in status.won_prizes)
            {
                if (won == 0)
                {
                    available++;
                }
            }
            return available;
        }
    }

    public void OnSessionStateReceived(lucky_shot_status data)
    {
        if (data == null)
        {
            return;
        }
        status = data;
        TimeReceivedToNextShot = data.seconds_to_free_shot;
        UIManager.Instance.Get<UIMain>().LuckyShotButton.UpdateTime();
    }

    public void OnStatusReceived(lucky_shot_status data)
    {
        OnSessionStateReceived(data);
        if (waitingResult)
        {
            waitingResult = false;
            UIManager.Instance.Show<UILuckyShotInGamePage>();
            GivePrize(data);
        }
        else if (!playing)
        {
            UIMain.OnLuckyShotUpdateResponse();
        }
    }

    // A lucky-shot hole of one of the environments is loaded; the game starts when it is.
    public void StartGameLuckyShot()
    {
        playing = true;
        GameManager.Instance.SelectedGameplayType = GameManager.GameplayTypes.luckyshot;
        GameManager.Instance.ClearPlayers();
        GameManager.Instance.ThePlayer.InitializeThePlayer(0, GameManager.Instance.ThePlayer.UserId);
        GameManager.Instance.ThePlayer.SetStartPosition(0);

        HoleConfigHandler holes = ConfigurationManager.Instance.HolesConfigs;
        List<HoleConfig> luckyShotHoles = new List<HoleConfig>();
        foreach (EnvironmentConfig env in holes.GetAllEnvs())
        {
            List<int> ids = holes.GetLuckyShotHolesByEnvId(env.ID);
            if (ids != null)
            {
                luckyShotHoles.AddRange(ids.ConvertAll(holes.GetHoleConfig));
            }
        }
        HoleConfig hole = luckyShotHoles[Random.Range(0, luckyShotHoles.Count)];
        EnvAndHolesDownloadsManager.Get().PrioritizeLuckyShotHole(hole.EnvironemntId, hole.ID);
        StageManager.Instance.AllHolesLoaded += OnHoleLoaded;
        StageManager.Instance.Load(hole.EnvironemntId, hole.ID);
    }

    void OnHoleLoaded(bool success)
    {
        StageManager.Instance.AllHolesLoaded -= OnHoleLoaded;
        UIManager.Instance.Hide<UIInputBlockingPopup>();
        if (!success || !playing)
        {
            return;
        }
        GameManager.Instance.State.ChangeState(GameState.GameStateTypes.PlayingLuckyShot);
        GameManager.Instance.ThePlayer.MoveToSpawnPoint();
        Manager<InputsManager>.Instance.SetInputEnabled(false);
        UILuckyShotInGamePage page = UIManager.Instance.Show<UILuckyShotInGamePage>();
        LuckyShotConfigHandler.LuckyShotPrizeConfig freePrizes = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(status.free_prize_set_id);
        if (freePrizes != null)
        {
            page.SetupPrizes(status.free_prize_set_id, new List<int>(new int[freePrizes.PrizesList.Count]));
        }
        page.SetupPrizes(status.prize_set_id, status.won_prizes);
        GameManager.Instance.ThePlayer.Stopped -= OnBallStopped;
        GameManager.Instance.ThePlayer.Stopped += OnBallStopped;
        GameManager.Instance.ThePlayer.Shot -= OnShot;
        GameManager.Instance.ThePlayer.Shot += OnShot;
        shotIsFree = IsFreeShotAvailable;
    }

    public void RestartGoldenShot()
    {
        shotIsFree = IsFreeShotAvailable;
        Manager<CameraManager>.Instance.Initialize();
        GameManager.Instance.ThePlayer.MoveToSpawnPoint();
        GameManager.Instance.SetPlayerEnabled(true);
        Manager<InputsManager>.Instance.SetInputEnabled(true);
    }

    public void EndGameLuckyShot()
    {
        playing = false;
        waitingResult = false;
        shotTaken = false;
        GameManager.Instance.ThePlayer.Stopped -= OnBallStopped;
        GameManager.Instance.ThePlayer.Shot -= OnShot;
        UIManager.Instance.Hide<UIPlayerBallAreaIndicator>();
        OnLuckyShot.UpdateRequest();
    }

    public void OnDisconnectReceived()
    {
        waitingResult = false;
    }

    void OnShot()
    {
        shotTaken = true;
    }

    // The shot's ball stopped: no other shot until the page's play button, the camera shows where it lies.
    void OnBallStopped()
    {
        if (!playing || !shotTaken)
        {
            return;
        }
        shotTaken = false;
        Manager<InputsManager>.Instance.SetInputEnabled(false);
        CameraManager.Instance.SetGameCameraState(CameraManager.GameplaycameraState.Aereal);
        GolfPlayer player = GameManager.Instance.ThePlayer;
        int area = GetArea(player.BallRigidbody.position, player.CurrentHole.GetHolePos());
        waitingResult = true;
        UIManager.Instance.Get<UILuckyShotInGamePage>().SetPrizeAchieved(area);
        OnLuckyShot.SendShot(area, shotIsFree);

        Dictionary<string, object> achievementData = new Dictionary<string, object>();
        achievementData.Add("luckyShot", 1);
        achievementData.Add("area", area);
        achievementData.Add("free", shotIsFree ? 1 : 0);
        AchievementsManager.Instance.AchievementEvent<lucky_shot>(achievementData);
    }

    // The disc (0 = the centre one) the ball stopped in, by its distance to the hole; -1 outside all.
    public static int GetArea(Vector3 ball, Vector3 hole)
    {
        LuckyShotConfigHandler discs = ConfigurationManager.Instance.LuckyShotConfigs;
        float distance = Vector2.Distance(new Vector2(ball.x, ball.z), new Vector2(hole.x, hole.z));
        for (int i = 0; i < discs.GetGoldenShotDiscCount(); i++)
        {
            LuckyShotConfigHandler.LuckyShotDiscConfig disc = discs.GetGoldenShotDiscConfig(i + 1);
            if (disc != null && distance >= disc.DiscInnerRadius && distance < disc.DiscOuterRadius + disc.AdditionalOuterRadius)
            {
                return i;
            }
        }
        return -1;
    }

    void GivePrize(lucky_shot_status result)
    {
        foreach (item_won item in result.items_won)
        {
            bool hard = ProductIdsMapper.ProductIsHardCurrency(item.items_id);
            if (hard || ProductIdsMapper.ProductIsSoftCurrency(item.items_id))
            {
                UILuckyShotPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("lucky_shot_prize_title"), string.Empty, item.quantity, hard, result.last_area, true);
                UIManager.Instance.Show<UILuckyShotPrizePopup>();
            }
            else
            {
                BoxConfig box = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig(item.items_id);
                TimedBoxConfig timedBox = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig(item.items_id);
                BoxCategory category = box != null ? box.Category : timedBox != null ? timedBox.Category : BoxCategory.common;
                Manager<BoxesManager>.Get().OpenBox(category, UIOpenBoxPage.FromPrizeSituation.GoldenShot);
                Manager<BoxesManager>.Get().OnProgressiveChestResponse(new List<item_won>(result.items_won.FindAll(i => i != item)));
                return;
            }
        }
    }
}
