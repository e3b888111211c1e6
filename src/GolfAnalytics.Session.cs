using Mit_Goliath_Native;

public partial class GolfAnalytics
{
    public void OnSessionStateReceived()
    {
        SetUserId(PlayerData.Instance.Id);
        SetSessionId(PlayerData.Instance.SessionId);
        GoliathStart();
        PostClientInitEvent(new ClientInitData { norronorUserId = PlayerData.Instance.Id });
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            GoliathStop();
        }
        else
        {
            GoliathStart();
        }
    }

    private void OnApplicationQuit()
    {
        GoliathStop();
    }
}
