using golf;
using Xunit;

public class NetworkTests
{
    [Fact]
    public void ARequestSentThroughTheNetworkManagerReturnsTheReplyToItsHandler()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            NetworkManager network = new NetworkManager();
            bool connected = false;
            session_state session = null;
            network.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, (sender, e) => connected = true);
            network.RegisterToEventByType(NetworkManager.EventType.MessageReceived, req.type_enum.SESSION_STATE, (sender, e) => session = e.response.session_state_data);
            network.InitializeConnection(NetworkManager.ConnectionType.Tcp, server.Port, "127.0.0.1", true);
            Assert.True(ServerStandIn.RunFramesUntil(() => { network.Update(); return connected; }));

            network.SendRequest(NetworkManager.ConnectionType.Tcp, new req
            {
                type = req.type_enum.REQ_CREATE_SESSION,
                create_session_data = new create_session { realm = create_session.realm_enum.Guest }
            });
            Assert.True(ServerStandIn.RunFramesUntil(() => { network.Update(); return session != null; }));
            Assert.False(string.IsNullOrEmpty(session.user_id));
            network.CloseConnections();
        }
    }
}
