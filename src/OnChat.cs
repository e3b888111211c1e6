using golf;

public class OnChat : BaseCallbackHandler
{
    public OnChat()
    {
        RegisterEvent(req.type_enum.CHAT_MESSAGE, Receive);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Manager<ChatManager>.Instance.Receive(e.response.chat_message_data);
    }
}
