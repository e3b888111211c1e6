using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

// Owns the connection to the game server. On the wire each golf.req is a 4-byte big-endian length
// followed by the message as UTF-8 JSON (fields included, enums as numbers, null payloads left out).
// A background thread connects and reads; what it sees is queued and handed to the registered
// handlers on the main thread by Update(), which the game calls once a frame.
public class NetworkManager
{
    public enum ConnectionType
    {
        Tcp,
        Udp
    }

    public enum EventType
    {
        ConnectionSuccess,
        ConnectionFail,
        ConnectionLost,
        ExceptionCatched,
        MessageReceived
    }

    private class Connection
    {
        public ConnectionType type;
        public TcpClient client;
        public volatile NetStatus status = NetStatus.NotConnected;
        public volatile bool closedByUs;
        public NetStats stats = new NetStats();
        public readonly object writeLock = new object();
    }

    private struct QueuedEvent
    {
        public Connection connection;
        public EventType type;
        public string message;
        public golf.req response;
    }

    private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    private readonly Dictionary<ConnectionType, Connection> connections = new Dictionary<ConnectionType, Connection>();

    private readonly Dictionary<EventType, List<NetworkEventHandler.EventHandler>> eventHandlers =
        new Dictionary<EventType, List<NetworkEventHandler.EventHandler>>();

    private readonly Dictionary<EventType, Dictionary<golf.req.type_enum, List<NetworkEventHandler.EventHandler>>> messageHandlers =
        new Dictionary<EventType, Dictionary<golf.req.type_enum, List<NetworkEventHandler.EventHandler>>>();

    private readonly Queue<QueuedEvent> queue = new Queue<QueuedEvent>();

    #region Registration

    public void RegisterToEvent(EventType type, NetworkEventHandler.EventHandler handler)
    {
        List<NetworkEventHandler.EventHandler> handlers;
        if (!eventHandlers.TryGetValue(type, out handlers))
        {
            handlers = new List<NetworkEventHandler.EventHandler>();
            eventHandlers.Add(type, handlers);
        }

        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    public void Unregister(EventType type, NetworkEventHandler.EventHandler handler)
    {
        List<NetworkEventHandler.EventHandler> handlers;
        if (eventHandlers.TryGetValue(type, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    public void RegisterToEventByType(EventType type, golf.req.type_enum messageType, NetworkEventHandler.EventHandler handler)
    {
        Dictionary<golf.req.type_enum, List<NetworkEventHandler.EventHandler>> byMessageType;
        if (!messageHandlers.TryGetValue(type, out byMessageType))
        {
            byMessageType = new Dictionary<golf.req.type_enum, List<NetworkEventHandler.EventHandler>>();
            messageHandlers.Add(type, byMessageType);
        }

        List<NetworkEventHandler.EventHandler> handlers;
        if (!byMessageType.TryGetValue(messageType, out handlers))
        {
            handlers = new List<NetworkEventHandler.EventHandler>();
            byMessageType.Add(messageType, handlers);
        }

        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    #endregion

    #region Connection

    public void InitializeConnection(ConnectionType type, int port, string url, bool listen)
    {
        if (type != ConnectionType.Tcp)
        {
            throw new NotSupportedException("Only the TCP connection is implemented");
        }

        Connection old;
        if (connections.TryGetValue(type, out old))
        {
            Close(old);
        }

        Connection connection = new Connection();
        connection.type = type;
        connection.client = new TcpClient();
        connection.status = NetStatus.Connecting;
        connections[type] = connection;

        Thread thread = new Thread(() => Run(connection, url, port, listen));
        thread.IsBackground = true;
        thread.Name = "NetworkManager " + type;
        thread.Start();
    }

    public bool IsConnected(ConnectionType type)
    {
        return GetConnectionStatus(type) == NetStatus.Connected;
    }

    public NetStatus GetConnectionStatus(ConnectionType type)
    {
        Connection connection;
        if (connections.TryGetValue(type, out connection))
        {
            return connection.status;
        }

        return NetStatus.NotConnected;
    }

    public NetStats GetStats(ConnectionType type)
    {
        Connection connection;
        if (connections.TryGetValue(type, out connection))
        {
            return connection.stats;
        }

        return new NetStats();
    }

    public void UpdateRTT(ConnectionType type, int rtt)
    {
        Connection connection;
        if (connections.TryGetValue(type, out connection))
        {
            connection.stats.rtt = rtt;
        }
    }

    public void CloseConnections()
    {
        foreach (Connection connection in connections.Values)
        {
            Close(connection);
        }

        connections.Clear();
    }

    private void Close(Connection connection)
    {
        connection.closedByUs = true;
        connection.status = NetStatus.ClosingConnection;
        connection.client.Close();
        connection.status = NetStatus.NotConnected;
    }

    #endregion

    #region Sending

    public void SendRequest(ConnectionType type, golf.req r)
    {
        SendRequest(type, JsonSerializer.SerializeToUtf8Bytes(r, jsonOptions));
    }

    public void SendRequest(ConnectionType type, byte[] byteArray)
    {
        Connection connection;
        if (!connections.TryGetValue(type, out connection) || connection.status != NetStatus.Connected)
        {
            return;
        }

        byte[] frame = golf.frame.Wrap(byteArray);

        try
        {
            lock (connection.writeLock)
            {
                connection.client.GetStream().Write(frame, 0, frame.Length);
            }
        }
        catch (Exception ex)
        {
            Enqueue(connection, EventType.ExceptionCatched, ex.Message, null);
        }
    }

    #endregion

    #region Main thread

    // Hands the queued connection events and messages to their handlers. Called once a frame.
    public void Update()
    {
        while (true)
        {
            QueuedEvent queued;
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    return;
                }

                queued = queue.Dequeue();
            }

            if (queued.connection.closedByUs)
            {
                continue;
            }

            Raise(queued);
        }
    }

    private void Raise(QueuedEvent queued)
    {
        List<NetworkEventHandler.EventHandler> handlers = null;
        if (queued.type == EventType.MessageReceived)
        {
            Dictionary<golf.req.type_enum, List<NetworkEventHandler.EventHandler>> byMessageType;
            if (messageHandlers.TryGetValue(queued.type, out byMessageType))
            {
                byMessageType.TryGetValue(queued.response.type, out handlers);
            }
        }
        else
        {
            eventHandlers.TryGetValue(queued.type, out handlers);
        }

        if (handlers == null)
        {
            return;
        }

        NetworkEventHandler.OnMessageReceivedEventArgs args =
            new NetworkEventHandler.OnMessageReceivedEventArgs(queued.message, queued.response);

        foreach (NetworkEventHandler.EventHandler handler in handlers.ToArray())
        {
            handler(this, args);
        }
    }

    #endregion

    #region Background thread

    private void Run(Connection connection, string url, int port, bool listen)
    {
        try
        {
            connection.client.NoDelay = true;
            connection.client.Connect(url, port);
            IPEndPoint local = (IPEndPoint)connection.client.Client.LocalEndPoint;
            IPAddress address = local.Address.IsIPv4MappedToIPv6 ? local.Address.MapToIPv4() : local.Address;
            connection.stats.address = address.ToString();
            connection.stats.port = local.Port;
        }
        catch (Exception ex)
        {
            if (!connection.closedByUs)
            {
                connection.status = NetStatus.NotConnected;
                Enqueue(connection, EventType.ConnectionFail, ex.Message, null);
            }

            return;
        }

        connection.status = NetStatus.Connected;
        Enqueue(connection, EventType.ConnectionSuccess, connection.type == ConnectionType.Tcp ? "tcp" : "udp", null);

        if (listen)
        {
            Read(connection);
        }
    }

    private void Read(Connection connection)
    {
        NetworkStream stream = connection.client.GetStream();
        try
        {
            while (true)
            {
                byte[] body = golf.frame.Read(stream);

                golf.req r;
                try
                {
                    r = JsonSerializer.Deserialize<golf.req>(body, jsonOptions);
                }
                catch (JsonException ex)
                {
                    Enqueue(connection, EventType.ExceptionCatched, ex.Message, null);
                    continue;
                }

                Enqueue(connection, EventType.MessageReceived, r.type.ToString(), r);
            }
        }
        catch (Exception ex)
        {
            if (!connection.closedByUs)
            {
                connection.client.Close();
                connection.status = NetStatus.NotConnected;
                Enqueue(connection, EventType.ConnectionLost, ex.Message, null);
            }
        }
    }

    private void Enqueue(Connection connection, EventType type, string message, golf.req response)
    {
        QueuedEvent queued = new QueuedEvent();
        queued.connection = connection;
        queued.type = type;
        queued.message = message;
        queued.response = response;

        lock (queue)
        {
            queue.Enqueue(queued);
        }
    }

    #endregion
}
