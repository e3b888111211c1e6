using MiniGolf.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match HUD: live rank, match clock, the club of the terrain the ball lies on, tap prompt and
/// sudden-death banner; back opens the pause popup.
/// </summary>
public class UIIngame : UIPage
{
    [SerializeField] private UIIngameRank ingameRank;
    [SerializeField] private Text tfMatchTime;
    [SerializeField] private Image clubTerrainIcon;
    [SerializeField] private Sprite[] terrainIcons;
    [SerializeField] private GameObject tapPrompt;
    [SerializeField] private GameObject suddenDeathRoot;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        ingameRank.InitializeLeaderboard();
        tapPrompt.SetActive(true);
        suddenDeathRoot.SetActive(false);
        SetupClubInfo(TerrainType.Grass);
        GameManager.Instance.ThePlayer.RankChanged += OnRankChanged;
    }

    protected override void InvokeHideStart()
    {
        GameManager.Instance.ThePlayer.RankChanged -= OnRankChanged;
        base.InvokeHideStart();
    }

    protected override void Update()
    {
        base.Update();
        tfMatchTime.text = GameManager.Instance.GetTimeString(System.TimeSpan.FromMilliseconds(GameManager.Instance.GetMatchTime()));
    }

    private void OnRankChanged(int rank)
    {
        ingameRank.UpdateLeaderboard();
    }

    public override void OnBackButton()
    {
        UIManager.Instance.Show<UIPausePopup>();
    }

    public void SetupClubInfo(TerrainType terrainType)
    {
        clubTerrainIcon.sprite = terrainIcons.Length > (int)terrainType ? terrainIcons[(int)terrainType] : null;
    }

    public void DisableTapPrompt()
    {
        tapPrompt.SetActive(false);
    }

    public bool IsSuddenDeathActiveAndVisible()
    {
        return suddenDeathRoot.activeInHierarchy;
    }
}
