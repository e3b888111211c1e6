using golf;

public class OnGifts : BaseCallbackHandler
{
    public OnGifts()
    {
        RegisterEvent(req.type_enum.SEND_GIFTS_RESPONSE, Receive);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        GolfGifts.Instance.OnGiftsResult(e.response.send_gifts_result_data);
    }
}
