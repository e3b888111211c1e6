/*
 * Sends UDP handshake messages through GolfNetworkManager on a connection type chosen by the
 * caller. One overload carries only a token, and the other leaves the token empty and carries an
 * address and port instead. The constructor registers a receiver for handshake messages, and that
 * receiver does nothing with them.
 */
using System;
  
public class OnUdpHandshake : BaseCallbackHandler
{
    public OnUdpHandshake()
    {
        this.RegisterEvent(
            golf.req.type_enum.udp_handshake_field, new NetworkEventHandler.EventHandler(Receive));
    }

    #region Receive

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
    }
    #endregion

    #region Send
    public static void Send(
        NetworkManager.ConnectionType type, 
        string udpToken)
    {
        // If the network manager singleton is null, the call returns silently without sending
        // anything.
        if ( GolfNetworkManager.Instance != null )
        {
            golf.udp_handshake udpHandshake = 
                new golf.udp_handshake();
            udpHandshake.token = udpToken;

            golf.req udpHandshakeMessage = 
                new golf.req();
            udpHandshakeMessage.type = golf.req.type_enum.udp_handshake_field;
            udpHandshakeMessage.udp_handshake_field = udpHandshake;

            GolfNetworkManager.Instance.SendRequest(
                type,
                udpHandshakeMessage);
        }
    }

    /// <summary>
    /// Uses the same message type as the token overload, but sets the token to an empty string and
    /// puts the endpoint in the address and port fields.
    /// </summary>
    public static void Send(
        NetworkManager.ConnectionType type,
        string address, int port)
    {
        if (GolfNetworkManager.Instance != null)
        {
            golf.udp_handshake udpHandshake =
                new golf.udp_handshake();
            udpHandshake.token = string.Empty;
            udpHandshake.ipAddress = address;
            udpHandshake.port = port;

            golf.req udpHandshakeMessage =
                new golf.req();
            udpHandshakeMessage.type = golf.req.type_enum.udp_handshake_field;
            udpHandshakeMessage.udp_handshake_field = udpHandshake;

            GolfNetworkManager.Instance.SendRequest(
                type,
                udpHandshakeMessage);
        }
    }
    #endregion
}
