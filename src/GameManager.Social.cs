// GameManager's part in the game chat: while a match is played, the other players' chat lines go to
// the reward page's rows.
public partial class GameManager
{
    public void StartListeningChatPlaying()
    {
        Manager<ChatManager>.Instance.OnGameChatMessageReceived += UIManager.Instance.Get<UIRewardPage>().OnChatMessageReceivedPlaying;
    }

    public void StopListeningChatPlaying()
    {
        Manager<ChatManager>.Instance.OnGameChatMessageReceived -= UIManager.Instance.Get<UIRewardPage>().OnChatMessageReceivedPlaying;
    }
}
