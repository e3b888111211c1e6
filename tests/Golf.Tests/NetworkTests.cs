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

    [Fact]
    public void AfterItsRetriesTheNetworkPopupReconnectsToTheServerBackAndALongPauseForcesANewSession()
    {
        ServerStandIn server = new ServerStandIn();
        StartTests.BootAsReturningGuest(server);
        Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>(), 30f));
        int port = server.Port;
        string session = PlayerData.Instance.SessionId;
        server.Dispose();
        Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UINetworkPopup>(), 30f));

        using (ServerStandIn back = new ServerStandIn(port))
        {
            Program.Command("tap UINetworkPopup.Signal_OnRetryRelease".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => LoginManager.Instance.GetState() == LoginManager.State.SessionStarted, 60f));
            Assert.NotEqual(session, PlayerData.Instance.SessionId);
            session = PlayerData.Instance.SessionId;
            Program.Command("pause 600".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => LoginManager.Instance.GetState() == LoginManager.State.SessionStarted
                && PlayerData.Instance.SessionId != session, 30f));
        }
    }
}
