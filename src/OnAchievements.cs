using golf;

public class OnAchievements : BaseCallbackHandler
{
    #region Constructors

    public OnAchievements()
    {
        RegisterEvent(req.type_enum.ACHIEVEMENT_LEVEL_UP_RESULT, ReceiveLevelUp);
        RegisterEvent(req.type_enum.ACHIEVEMENT_REWARD_COLLECT_RESULT, ReceiveRewardCollect);
    }

    #endregion

    #region Public Methods

    public static void SendAchievementLevelUpRequest(int achievementLevelId)
    {
        Send(req.type_enum.ACHIEVEMENT_LEVEL_UP_REQUEST, achievementLevelId);
    }

    public static void SendAchievementLevelRewardCollectRequest(int achievementLevelId)
    {
        Send(req.type_enum.ACHIEVEMENT_REWARD_COLLECT_REQUEST, achievementLevelId);
    }

    #endregion

    #region Private Methods

    private static void Send(req.type_enum type, int achievementLevelId)
    {
        var request = new achievement_level();
        request.achievement_level_id = achievementLevelId;

        var req = new req();
        req.type = type;
        req.achievement_level_request_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void ReceiveLevelUp(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.achievement_level_result_data;
        AchievementsManager.Instance.AchievementLevelUpResponse(data.achievement_level_id, data.success);
    }

    private void ReceiveRewardCollect(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.achievement_level_result_data;
        AchievementsManager.Instance.AchievementLevelRewardCollect(data.achievement_level_id, data.success);
    }

    #endregion
}
