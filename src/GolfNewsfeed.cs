using UnityEngine;
using ElmeMex.Newsfeed;
using ElmeMex.Newsfeed.Settings;

/// <summary>
/// The game's newsfeed: starts the news board service with the game's settings, shows the board from the
/// header button and, once per session, the urgent news board from the main page.
/// </summary>
public class GolfNewsfeed : NewsfeedManager
{
    public static GolfNewsfeed Instance
    {
        get { return (GolfNewsfeed)instance; }
    }

    [SerializeField] public string applicationId = "golf";
    [SerializeField] public bool isSandbox = true;
    [SerializeField] public bool hasToShowBadge = true;
    [SerializeField] public int minimumSessionDuration = 0;

    private bool isConnected;
    private bool isWaitingForUrgentToAppear;
    private bool oneUrgentNewsfeedHasBeenShown;

    public bool IsWaitingForUrgentToAppear
    {
        get { return isWaitingForUrgentToAppear; }
    }

    public bool OneUrgentNewsfeedHasBeenShown
    {
        get { return oneUrgentNewsfeedHasBeenShown; }
    }

    public void OnConnectionStateChanged()
    {
        isConnected = true;
    }

    public bool ParametersCheckIsAllowed()
    {
        return isConnected && IsRunning();
    }

    public bool AreThereShowableUrgents()
    {
        return UnreadUrgents > 0 && CanShowUrgentBoard();
    }

    public new bool ShowUrgentBoard()
    {
        isWaitingForUrgentToAppear = base.ShowUrgentBoard();
        if (isWaitingForUrgentToAppear)
        {
            oneUrgentNewsfeedHasBeenShown = true;
        }
        return isWaitingForUrgentToAppear;
    }

    public override NewsfeedSettings Game_GetSettings()
    {
        return new NewsfeedSettings
        {
            ApplicationId = applicationId,
            IsSandbox = isSandbox,
            HasToShowBadge = hasToShowBadge,
            MinimumSessionDuration = minimumSessionDuration
        };
    }

    public override void Game_OnBoardWillAppear()
    {
        Debug.Log("Newsfeed: board will appear");
    }

    public override void Game_OnBoardDidAppear()
    {
        isWaitingForUrgentToAppear = false;
        Debug.Log("Newsfeed: board shown, " + TotalNews + " news");
    }

    public override void Game_OnBoardWillDisappear()
    {
        Debug.Log("Newsfeed: board will disappear");
    }

    public override void Game_OnBoardDidDisappear()
    {
        Debug.Log("Newsfeed: board hidden");
    }

    public override void Game_OnAvailabilityChanged(uint availability)
    {
        Debug.Log("Newsfeed: availability " + availability);
    }

    public override void Game_OnUnreadMessagesCountChanged(uint currentUnreadMessagesCount)
    {
        UIManager.Instance.Get<UIHeader>().GetComponentInChildren<UINewsfeedButton>(true).SetNewsNumber((int)currentUnreadMessagesCount);
    }
}
