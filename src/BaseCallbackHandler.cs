// Base of the On*.cs message handlers. GolfNetworkManager creates one instance of every subclass
// by reflection; each subclass registers in its constructor for the message types it receives.
public class BaseCallbackHandler
{
    public BaseCallbackHandler()
    {
    }

    protected void RegisterEvent(golf.req.type_enum messageType, NetworkEventHandler.EventHandler handler)
    {
        GolfNetworkManager.Instance.RegisterToEventByType(NetworkManager.EventType.MessageReceived, messageType, handler);
    }
}
