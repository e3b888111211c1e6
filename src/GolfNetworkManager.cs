/*
 * Keeps one live connection to a game server, chosen from a list that is ordered by server
 * category, and drives login, session creation, round-trip timing and recovery from lost
 * connections. Awake must run before anything else: it picks CurrentServerData and creates the
 * NetworkManager that every other method uses, and Update then pumps that manager each frame.
 * LoginToServer registers connection events and opens TCP. A TCP success triggers CreateSession,
 * and a UDP success sends a UDP handshake. Failures go through DisconnectFromServer and then
 * TryToLoginToServer, whose TryToConnect coroutine retries after delays that grow each time. The
 * ping timers and the RTT fields share state through UpdateRTT, which the pang handler calls.
 */
using golf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using TorroLor.MUGOlf;

public class GolfNetworkManager : MonoBehaviour
{
    //SINGLETON
    public static GolfNetworkManager Instance;

    /// <summary>
    /// Not serialized, so the inspector never sets it. Until Awake parses a saved key, it holds the
    /// enum's default member.
    /// </summary>
    [NonSerialized]
    public ServerData.ServerCategory defaultServerCategory;

    public ServerData CurrentServerData { get; internal set; }

    //The list can be serialized so we can add more Servers
    [SerializeField]
    public List<ServerData> serverDataList;

    /// <summary>
    /// Created in Awake and used without null checks by almost every method; only IsConnected
    /// guards against null.
    /// </summary>
    private NetworkManager networkMng;

    /// <summary>
    /// Overwritten in SetupClientVersionNumber, so the value 1 is only seen before Awake runs.
    /// </summary>
    public static int CLIENT_VERSION = 1;

    public static int CLIENT_VERSION_IOS = 155;

    public static int CLIENT_VERSION_ANDROID = 28;

    private Dictionary<ServerData.ServerCategory, ServerData> serverDataDictionary;

    private Dictionary<string, BaseCallbackHandler> callbacksDataList;

    private bool exceptionCatched;

    // ================= PINGPANG =================

    private int pingId_RTT;

    /// <summary>
    /// Counts TCP pings sent since the last pang arrived. UpdateRTT sets it back to 0, and
    /// TcpPingPangLogic raises a ping_timeout once it passes 10.
    /// </summary>
    private int pingResponseNotArrived;

    private bool problemsWithNetwork;    

    /// <summary>
    /// Smoothed RTT in milliseconds. Each UpdateRTT moves it halfway toward the newest sample,
    /// because lerpRTTFactor is 0.5.
    /// </summary>
    private float lastRTT_LERP;

    private float lastRTT_Raw;
    /// <summary>
    /// Maximum RTT in milliseconds, as reported by the server in game_starting; it is not measured
    /// locally.
    /// </summary>
    private float lastRTT_MAX;

    public bool networkPopupActive;

    /// <summary>
    /// Seconds from the native realtime clock when the app last paused. The value -1 means no pause
    /// has been seen yet.
    /// </summary>
    private float lastApplicationPauseTime = -1f;

    /// <summary>
    /// DateTime ticks (100 ns each) at which the last TCP ping was sent; UpdateRTT subtracts it
    /// from the arrival time.
    /// </summary>
    private long pingSentTimer_RTT = -1;

    /// <summary>
    /// Seconds between repeated ping invocations.
    /// </summary>
    private float pingFrequency = 1f;
    private float lerpRTTFactor = 0.5f;

    public NetworkManager NetworkManager
    {
        get { return networkMng; }
    }

    public uint ClientID { get; set; }
    public String UdpToken { get; set; }

    public void Log(object message)
    {
    }

    ///////////////////////////////////// LIFECYCLE METHODS /////////////////////////////////////

    void Awake()
    {
        // The singleton is set before any other step, so code reached from the calls below can
        // already use Instance.
        Instance = this;

        // Configs must be set up before GetCurrentKey reads the saved server key.
        BuildConfigurationHandling.SetupConfigs();
        SetupClientVersionNumber();

        string savedServer = BuildConfigurationHandling.ServerData.GetCurrentKey();
        if (!String.IsNullOrEmpty(savedServer))
        {
            // Enum.Parse throws if the saved key is not exactly the name of a ServerCategory
            // member. An empty key keeps the current category.
            defaultServerCategory = (ServerData.ServerCategory)Enum.Parse(typeof(ServerData.ServerCategory), savedServer);
        }

        // Each category maps to a fixed index, so serverDataList in the inspector must keep this
        // order and hold at least nine entries. Example: Live reads index 6.
        switch (defaultServerCategory)
        {
            case ServerData.ServerCategory.Staging: CurrentServerData = serverDataList[0]; break;
            case ServerData.ServerCategory.Jaldetec: CurrentServerData = serverDataList[1]; break;
            case ServerData.ServerCategory.Development: CurrentServerData = serverDataList[2]; break;
            case ServerData.ServerCategory.Local: CurrentServerData = serverDataList[3]; break;
            case ServerData.ServerCategory.Renvedex: CurrentServerData = serverDataList[4]; break;
            case ServerData.ServerCategory.Gentile: CurrentServerData = serverDataList[5]; break;
            case ServerData.ServerCategory.Live: CurrentServerData = serverDataList[6]; break;
            case ServerData.ServerCategory.Lorledor: CurrentServerData = serverDataList[7]; break;            
            case ServerData.ServerCategory.Test: CurrentServerData = serverDataList[8]; break;            
            default:
                    // An unmatched category falls back to index 2 and takes that entry's own
                    // Category, so the two fields stay consistent.
                    defaultServerCategory = serverDataList[2].Category;
                    CurrentServerData = serverDataList[2];
                    break;
        }

        networkMng = new NetworkManager();
    }
    void SetupClientVersionNumber()
    {
        //We need different client version numbers for always having a custom one for the development android builds

        if (PluginsUtils.IsDevelopmentBuild())
        {
            // Development builds always report CLIENT_VERSION_ANDROID (28) rather than the build's
            // version code.
            GolfNetworkManager.CLIENT_VERSION = CLIENT_VERSION_ANDROID;
        }
        else
        {
            // int.Parse throws if the version code is not a plain integer.
            GolfNetworkManager.CLIENT_VERSION = int.Parse(PluginsUtils.GetVersionCode());
        }
    }
    public void LoginToServer()
    {
        // The handler table is built only on the first login; later reconnects reuse the same
        // instances.
        if (callbacksDataList == null)
        {
            callbacksDataList = new Dictionary<string, BaseCallbackHandler>();

            //Get Type from class name
            Type[] result = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(domainAssembly => domainAssembly.GetTypes()).Select(assemblyType => new
                {
                    domainAssembly = assemblyType.Assembly,
                    assemblyType = assemblyType
                })
                        .Where(a => typeof(BaseCallbackHandler).IsAssignableFrom(a.assemblyType))
                        .Select(a =>  a.assemblyType
                ).ToArray();
            // The scan also matches BaseCallbackHandler itself. Because keys are the simple type
            // names, two handler types with the same Name in different assemblies make Add throw.
            for(int i = 0; i < result.Length; i++)
            {
                string name = result[i].Name;
                callbacksDataList.Add(name, (BaseCallbackHandler)Assembly.GetExecutingAssembly().CreateInstance(name));
            }
        }

        // These four registrations run on every call. DisconnectFromServer is the matching step
        // that unregisters them.
        networkMng.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, new NetworkEventHandler.EventHandler(OnConnectSuccessful));
        networkMng.RegisterToEvent(NetworkManager.EventType.ConnectionFail, new NetworkEventHandler.EventHandler(OnConnectFail));
        networkMng.RegisterToEvent(NetworkManager.EventType.ConnectionLost, new NetworkEventHandler.EventHandler(OnConnectLost));
        networkMng.RegisterToEvent(NetworkManager.EventType.ExceptionCatched, new NetworkEventHandler.EventHandler(OnExceptionCatched));

        // Only TCP is opened here. UDP success is handled separately in OnConnectSuccessful.
        networkMng.InitializeConnection(NetworkManager.ConnectionType.Tcp, CurrentServerData.ServerPort, CurrentServerData.Url, true);
    }

    public void CreateSession()
    {
        // A session can only be requested over an open TCP link. Otherwise the call logs and
        // returns without sending anything.
        if (!networkMng.IsConnected(NetworkManager.ConnectionType.Tcp))
        {
            Log("CLIENT NOT CONNECTED WITH SERVER :" + CurrentServerData.DisplayName);
            return;
        }
        LoginData pLoginData = LoginManager.Instance.PlayerLoginData;

        create_session pCSrequestData = new create_session();
        pCSrequestData.realm = pLoginData.realm;
        pCSrequestData.push_notification_token = PluginsUtils.GetRemoteNotificationToken();
        pCSrequestData.authentication_token = pLoginData.authentication_token;
        pCSrequestData.alternate_token = pLoginData.alternate_token;
        pCSrequestData.username = pLoginData.username;
        pCSrequestData.password = pLoginData.password;
        pCSrequestData.client_version = CLIENT_VERSION;
        System.DateTime epochStart = System.DateTime.UtcNow;
        // Whole seconds since the Unix epoch in UTC, truncated by the uint cast. Example: 1.5
        // seconds past a full second is sent as that full second.
        double secondsSince1970 = epochStart.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        pCSrequestData.client_timestamp = (uint)secondsSince1970;

             
        String device = "";
		pCSrequestData.device_platform = 1;
		device = "Android";

		pCSrequestData.openuid = PluginsUtils.GetUserId();

        // Joined with plus signs, for example "Android+<model>+<os>".
        String deviceName = device + "+" + SystemInfo.deviceModel + "+" + SystemInfo.operatingSystem;
        pCSrequestData.device_name = deviceName;

        pCSrequestData.iad = PluginsUtils.GetUserId();

        locale_info pLocaleInfo = new locale_info();

        pLocaleInfo.language_code = PluginsUtils.GetLocale();
        pLocaleInfo.region_code = PluginsUtils.GetLocale();

        pCSrequestData.locale = pLocaleInfo;

        //Setup Login context
        login_context loginContext = new login_context();

        string notificationType = PluginsUtils.GetStartNotificationType();
        string notificationMessageId = PluginsUtils.GetStartNotificationMessageId();
        // A null or unknown notification type falls to default, so a normal launch reports entry
        // NORMAL and leaves type and entry_point unset.
        switch (notificationType)
        {
            case "reminders":
            case "special_offers":
                loginContext.entry = login_context.type_entry.NOTIFICATION;
                loginContext.type = login_context.notification_type.NOTIFICATION_TYPE_LOCAL;
                loginContext.entry_point = notificationMessageId;
                break;
            case "friends_updates":
            case "gifts_rewards":
                loginContext.entry = login_context.type_entry.NOTIFICATION;
                loginContext.type = login_context.notification_type.NOTIFICATION_TYPE_REMOTE;
                loginContext.entry_point = notificationMessageId;
                break;
            default:
                loginContext.entry = login_context.type_entry.NORMAL;
                break;
        }

        pCSrequestData.context = loginContext;

        req r = new req();
        r.type = req.type_enum.REQ_CREATE_SESSION;
        r.create_session_data = pCSrequestData;

        networkMng.SendRequest(NetworkManager.ConnectionType.Tcp, r);

        // These flags are cleared after sending, so the game waits for fresh session and user info
        // replies to this request.
        GameManager.Instance.SessionStateArrived = false;
        GameManager.Instance.UserInfoArrived = false;
    }

    public float GetRawRTT()
    {
        return lastRTT_Raw;
    }

    public float GetRTTLERP()
    {
        return lastRTT_LERP;
    }

    public float GetRTTMax()
    {
        return lastRTT_MAX;
    }

    public float ComputeSyncWaitTime()
    {
        // Half the gap between the server's maximum RTT and the smoothed RTT, converted from ms to
        // seconds. Example: max 400 and smoothed 200 give (200 − 100) × 0.001 = 0.1 s.
        float maxSyncWaitRatio = (lastRTT_MAX * 0.5f - lastRTT_LERP * 0.5f) * 0.001f;
        float maxSyncWaitTimeFromConf = ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("maxWaitSyncTime", 2.0f);
        // Capped by maxWaitSyncTime, which defaults to 2 s when the config lacks it.
        float currentSyncWaitTime = Mathf.Min(maxSyncWaitRatio, maxSyncWaitTimeFromConf);
        return currentSyncWaitTime;
    }

    public void UpdateMAXRTT(game_starting gameStartingData)
    {
        lastRTT_MAX = gameStartingData.max_rtt;
    }

    public void StartTcpPingPangLogic()
    {
        // CancelInvoke with no arguments stops every pending Invoke on this component, including a
        // running UDP ping loop.
        CancelInvoke();
        // Invoked by method name, so renaming TcpPingPangLogic silently stops pings.
        InvokeRepeating("TcpPingPangLogic", 0, pingFrequency);
    }

    public void UpdateRTT(pang pangData)
    {
        pingResponseNotArrived = 0;
        // Ticks divided by 10,000 give milliseconds. Example: 1,500,000 ticks is 150 ms. If the
        // smoothed value was 100, it becomes 125.
        float rtt=(DateTime.Now.Ticks - pingSentTimer_RTT) / (float)TimeSpan.TicksPerMillisecond;            
        lastRTT_Raw = rtt;
        lastRTT_LERP = Mathf.Lerp(lastRTT_LERP, rtt, lerpRTTFactor);
        networkMng.UpdateRTT(NetworkManager.ConnectionType.Tcp, (int)lastRTT_Raw);
    }

    public void StartUdpPingPangLogic()
    {
        InvokeRepeating("UdpPingPangLogic", 0, pingFrequency);
    }

    void TcpPingPangLogic()
    {
        if (networkMng.IsConnected(NetworkManager.ConnectionType.Tcp))
        {
            // With connection timeouts disabled, no pings are sent and the unanswered count never
            // grows.
            if (!OnTimeOutState.ConnectionTimeoutIsEnabled)
                return;

            pingSentTimer_RTT = DateTime.Now.Ticks;
            // Counted before sending. A pang that arrives later resets the count through
            // UpdateRTT.
            pingResponseNotArrived++;

            OnPing.Send(NetworkManager.ConnectionType.Tcp, pingId_RTT, lastRTT_Raw);
            pingId_RTT++;

            if (problemsWithNetwork)
            {
                problemsWithNetwork = false;
            }

            // At one ping per second, this fires on the 11th ping in a row without a pang. It then
            // starts a reconnect through CatchExceptionEvent.
            if (pingResponseNotArrived > 10)
            {
                CatchExceptionEvent("PING : " + pingResponseNotArrived, "ping_timeout");
                pingResponseNotArrived = 0;
            }
        }
    }
    void UdpPingPangLogic()
    {
        if (networkMng.IsConnected(NetworkManager.ConnectionType.Udp))
        {
            // Reuses the current TCP ping id without incrementing it, and touches neither the send
            // time nor the unanswered count.
            OnPing.Send(NetworkManager.ConnectionType.Udp, pingId_RTT, lastRTT_Raw);
        }
    }

    public bool IsConnected()
    {
        if (networkMng == null)
        {
            return false;
        }

        return (networkMng.IsConnected(NetworkManager.ConnectionType.Tcp));
    }

    public bool IsPlaying()
    {
        return GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Playing ||
               GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard ||
               GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush ||
               GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingLuckyShot;
    }

    public bool IsInMatchmakingAndNotStartedPlaying()
    {
        // True while the matchmaking screen is shown in the hierarchy and the match has not
        // started.
        return UIManager.Instance.Get<UIMatchmaking>().gameObject.activeInHierarchy && !GameManager.Instance.IsStartedPlaying;
    }

    public string GetGameVersionString()
    {
        string dataVersion = String.Empty;
        dataVersion += ConfigurationManager.Instance.GetClientVersionId(CLIENT_VERSION);

        // Produces "<version> - <CLIENT_VERSION> - (<type>-M<data version>) - <server name><id> -
        // <cpu> (CFG:<config version>)".
        string client_version = PluginsUtils.GetVersionString() + " - " + CLIENT_VERSION + " - (" + PluginsUtils.GetVersionType() + "-M" + dataVersion + ") - " + CurrentServerData.DisplayName + CurrentServerData.Id + " - " + SystemInfo.processorType + " (CFG:" + ConfigurationManager.Instance.GetUsedConfigurationVersion() + ")";
        return client_version;
    }

    void Update()
    {
        networkMng.Update();
    }

    void OnApplicationPause(bool paused)
    {
        // While login is still waiting, pause and resume are ignored entirely, including the
        // pause-time bookkeeping.
        if (LoginManager.Instance != null && LoginManager.Instance.GetState() == LoginManager.State.WaitingLogin)
            return;

        // Captured before the pause branch overwrites the time, so the first resume after launch
        // skips the inactivity check.
        bool first_pause_interaction = (lastApplicationPauseTime < 0);

        if (paused)
        {
            lastApplicationPauseTime = PluginsUtils.GetNativeRealtimeSinceStartup();           
            if (IsInMatchmakingAndNotStartedPlaying())
            {
                UIManager.Instance.Get<UIMatchmaking>().OnBackButton();
            }

            // A reconnect that is waiting is stopped, and the flag set here lets resume start it
            // again.
            if (isTryToLoginWaiting && tryToConnectCoroutine != null)
            {
                StopCoroutine(tryToConnectCoroutine);
                tryToConnectCoroutine = null;
                reconnectStoppedOnPause = true;
            }
            retryCounter = 0;
            isTryToLoginWaiting = false;
        }
        else
        {
            float applicationPauseTime = PluginsUtils.GetNativeRealtimeSinceStartup() - lastApplicationPauseTime;

            if (!first_pause_interaction)
            {
                if (OnTimeOutState.ConnectionTimeoutIsEnabled && GameManager.Instance != null)
                {
                    // Elapsed pause seconds are compared with maxPingInactivityTime, which
                    // defaults to 0 when the key is absent. Example: a 30 s pause against a limit
                    // of 20 forces Disconnect.
                    bool timeout = applicationPauseTime > ConfigurationManager.Instance.GeneralConfigs.GetIntValue("maxPingInactivityTime", 0);
                    bool packet_delta_timeout = false;
                    packet_delta_timeout = false;
                    if (timeout || packet_delta_timeout)
                    {
                        Disconnect();
                    }                    
                }
            }            

            if (reconnectStoppedOnPause)
            {
                reconnectStoppedOnPause = false;
                // Restarts only if no other attempt began in the meantime, so two coroutines never
                // wait at once.
                if (!isTryToLoginWaiting)
                    tryToConnectCoroutine = StartCoroutine(TryToConnect());
            }
        }

        // Bot AI is disabled only on pause; the minimize message is sent on both pause and resume,
        // once play has started.
        if (GameManager.Instance != null && GameManager.Instance.SessionStateArrived)
        {
            if (paused)
            {
                GameManager.Instance.DisableAllBotAi();
            }

            if (GameManager.Instance.IsStartedPlaying)
                OnMinimizeGame.Send(paused);
            
        }
    }

    void OnApplicationQuit()
    {
        if (IsPlaying())
        {
            // The game is quit before the connections close, so the quit can still be sent to the
            // server.
            GameManager.Instance.QuitGame(false, false);
        }
        networkMng.CloseConnections();
    }

    public void Disconnect()
    {
        // While matchmaking is visible this only hides it; the connection stays open and no
        // relogin starts.
        if (UIManager.Instance.Get<UIMatchmaking>().isActiveAndEnabled)
        {
            UIManager.Instance.Hide<UIMatchmaking>();
        }
        else
        {
            DisconnectFromServer();
            TryToLoginToServer();
        }
    }        

    public void OnConnectSuccessful(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Log("*****OnConnectSuccessful: " + e.message);
        UIManager.Instance.Hide<UILoginPage>();

        // Any message other than "tcp" is treated as a UDP success.
        if ((e.message == "tcp"))
        {
            // A working TCP link resets the retry schedule, so the next failure starts again from
            // the 0.5 s delay.
            retryCounter = 0;
            CreateSession();
        }
        else // UDP SUCCESS 
        {
            NetStats stat = networkMng.GetStats(NetworkManager.ConnectionType.Udp);

            // The handshake carries the address and port from the UDP link's own stats.
            OnUdpHandshake.Send(NetworkManager.ConnectionType.Udp, stat.address, stat.port);
        }
    }

    public void OnConnectFail(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Log("*****OnConnectFail and networkPopupActive: " + networkPopupActive);
        DisconnectFromServer(true, "network_error_descr");
    }

    public void OnConnectLost(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        NetStatus status = networkMng.GetConnectionStatus(NetworkManager.ConnectionType.Tcp);
        Log("*****OnConnectLost while in " + status + " and networkPopupActive: " + networkPopupActive);
        // Losing the link mid-game ends the game and shows the error popup instead of retrying.
        if (IsPlaying())
        {
            GameManager.Instance.QuitGameInstantly(false);
            DisconnectFromServer(true, "network_error_descr");
            return;
        }

        // In matchmaking the match is left and the main page is restored before the popup. Outside
        // both cases, relogin is automatic.
        if (IsInMatchmakingAndNotStartedPlaying())
        {
            GameManager.Instance.LeaveMatch();

            UIManager.Instance.Hide<UIMatchmaking>();
            UIManager.Instance.HideAll<UIPage>();
            UIManager.Instance.Show<UIMain>();

            DisconnectFromServer(true, "network_error_descr");
            return;
        }

        TryToLoginToServer();        
    }

    public void OnExceptionCatched(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Log("*****OnExceptionCatched from TCP: " + e.message);

        CatchExceptionEvent(e.message, "catch exception");
    }

    public void CatchExceptionEvent(string motivation, string messageType = "")
    {
        // Only the first exception is handled. TryToConnect clears the flag just before the next
        // LoginToServer, so later errors on the dying connection are ignored.
        if (exceptionCatched)
            return;

        exceptionCatched = true;

        DisconnectFromServer();

        // A ping timeout reconnects silently, an incorrect login stops after disconnecting, and
        // any other type shows the network error popup.
        if (messageType == "ping_timeout")
        {
            TryToLoginToServer();
            return;
        }
        if (messageType == "incorrect_login")
            return;

        UINetworkPopup.mex = LocalizationManager.Instance.GetLocaleString("network_error_descr");        
        networkPopupActive = true;
        UIManager.Instance.Show<UINetworkPopup>();
    }

    public void DisconnectFromServer(bool showPopup = false, string popupTextId = "")
    {
        // Unregistering on every disconnect keeps each LoginToServer's fresh registrations from
        // stacking up.
        networkMng.Unregister(NetworkManager.EventType.ConnectionSuccess, new NetworkEventHandler.EventHandler(OnConnectSuccessful));
        networkMng.Unregister(NetworkManager.EventType.ConnectionFail, new NetworkEventHandler.EventHandler(OnConnectFail));
        networkMng.Unregister(NetworkManager.EventType.ConnectionLost, new NetworkEventHandler.EventHandler(OnConnectLost));
        networkMng.Unregister(NetworkManager.EventType.ExceptionCatched, new NetworkEventHandler.EventHandler(OnExceptionCatched));
        
        //clean up call, for having a 0 RTT when player disconnects
        if (GameManager.Instance != null)
        {
            GameManager.Instance.DisconnectFromServer();
        }

        if (LuckyShotManager.Instance != null)
        {
            LuckyShotManager.Instance.OnDisconnectReceived();
        }

        if (StageManager.Instance != null)
        {
            StageManager.Instance.OnClientDisconnected();
        }

        if (GolfAnalytics.Instance != null)
        {
            GolfAnalytics.Instance.OnDisconnetingFromServer();
        }

        if (LoginManager.Instance != null)
        {
            LoginManager.Instance.SetState(LoginManager.State.Disconnected);
        }

        if (UIManager.Instance != null && UIManager.Instance.IsActiveInScene<UISocialPage>())
        {
            UIManager.Instance.Get<UISocialPage>().OnDisconnectReceived();
        }

        // Connections close after every manager has been notified, so those managers run while the
        // link still exists.
        networkMng.CloseConnections();

        // The popup needs both UI and localization, and is skipped if either one is missing.
        if (UIManager.Instance != null && LocalizationManager.Instance != null && showPopup)
        {
            networkPopupActive = true;
            UINetworkPopup.mex = LocalizationManager.Instance.GetLocaleString(popupTextId);
            UIManager.Instance.Show<UINetworkPopup>();
        }
    }

    public void ChangeHost(ServerData.ServerCategory category)
    {
        DisconnectFromServer();

        // Game state is reset before the server entry changes, so nothing left over from the old
        // host carries into the new session.
        GameManager.Instance.ResetAll();

        // A valid saved key wins over the category passed in; the argument is used only when the
        // key fails to parse.
        if (!Enum.TryParse(BuildConfigurationHandling.ServerData.GetCurrentKey(), out defaultServerCategory)) defaultServerCategory = category;
        switch (defaultServerCategory)
        {
            case ServerData.ServerCategory.Staging: CurrentServerData = serverDataList[0]; break;
            case ServerData.ServerCategory.Jaldetec: CurrentServerData = serverDataList[1]; break;
            case ServerData.ServerCategory.Development: CurrentServerData = serverDataList[2]; break;
            case ServerData.ServerCategory.Local: CurrentServerData = serverDataList[3]; break;
            case ServerData.ServerCategory.Renvedex: CurrentServerData = serverDataList[4]; break;
            case ServerData.ServerCategory.Gentile: CurrentServerData = serverDataList[5]; break;
            case ServerData.ServerCategory.Live: CurrentServerData = serverDataList[6]; break;
            case ServerData.ServerCategory.Lorledor: CurrentServerData = serverDataList[7]; break;            
            case ServerData.ServerCategory.Test: CurrentServerData = serverDataList[8]; break;
            default:
                defaultServerCategory = serverDataList[2].Category;
                CurrentServerData = serverDataList[2];
                break;
        }

        // A host change always restarts the retry schedule from its first delay.
        TryToLoginToServer(true);
    }

    /// <summary>
    /// Attempts are allowed while retryCounter is 0 through 4, which means five tries using the
    /// five retryTimer delays (5 s of waiting in total). Once the counter reaches 5, TryToConnect
    /// gives up with a popup.
    /// </summary>
    const int maxRetryCounter = 4;
    int retryCounter = 0;
    float[] retryTimer = new float[] { 0.5f, 0.75f, 1f, 1.25f, 1.5f };
    bool isTryToLoginWaiting = false;
    Coroutine tryToConnectCoroutine;
    bool reconnectStoppedOnPause = false;
    public void TryToLoginToServer(bool resetCounter = false)
    {
        if (resetCounter)
        {
            retryCounter = 0;
        }

        // A banned account never reconnects. It is shown the ban popup with the first non-empty
        // name among bannedDisplayName, username and the player's name, or an empty name if all
        // three are empty.
        if (LoginManager.Instance.PlayerLoginData.banned)
        {
            UIManager.Instance.HideAll<UIPopup>();

            string name = "";
            if (!string.IsNullOrEmpty(LoginManager.Instance.PlayerLoginData.bannedDisplayName))
            {
                name = LoginManager.Instance.PlayerLoginData.bannedDisplayName;
            }
            else if (!string.IsNullOrEmpty(LoginManager.Instance.PlayerLoginData.username))
            {
                name = LoginManager.Instance.PlayerLoginData.username;
            }
            else if (!string.IsNullOrEmpty(PlayerData.Instance.name))
            {
                name = PlayerData.Instance.name;
            }

            UIManager.Instance.Show<UINetworkPopup>().SetupForBanned(name);
            
        }
        else if (!isTryToLoginWaiting)
        {
            UIManager.Instance.HideAll<UIPopup>();
            GameManager.Instance.State.ChangeState(GameState.GameStateTypes.Login);

            if (UIManager.Instance.Get<UINetworkPopup>().gameObject.activeInHierarchy)
                UIManager.Instance.Hide<UINetworkPopup>();

            UIConnectingPage.ShowConnectingMessage();
            tryToConnectCoroutine = StartCoroutine(TryToConnect());
        }
}

    IEnumerator TryToConnect()
    {
        // Set first so that calls to TryToLoginToServer arriving during the wait do not start a
        // second coroutine.
        isTryToLoginWaiting = true;
        // Waits frame by frame until the old TCP connection is fully NotConnected before opening a
        // new one.
        while (networkMng.GetConnectionStatus(NetworkManager.ConnectionType.Tcp) != NetStatus.NotConnected)
        {
            yield return new WaitForEndOfFrame();
        }

        if (retryCounter <= maxRetryCounter)
        {
            // Example: on the third attempt retryCounter is 2, so the wait is 1 s and the counter
            // becomes 3.
            float waitToReconnect = retryTimer[retryCounter];
            retryCounter++;

            yield return new WaitForSeconds(waitToReconnect);

            isTryToLoginWaiting = false;
            exceptionCatched = false;

            LoginManager.Instance.SetState(LoginManager.State.Connecting);
            // Connecting goes through LoginToServer, so a success lands in OnConnectSuccessful and
            // a failure in OnConnectFail.
            LoginToServer();
        }
        else
        {
            isTryToLoginWaiting = false;
            // After the last delay the connection is torn down and the unable-to-connect popup is
            // shown; no further attempt is scheduled.
            DisconnectFromServer(true, "feedback_connection_unabletoconnect");
        }
    }

    /// <summary>
    /// Sends pre-encoded bytes; the golf.req overload below lets NetworkManager encode the request.
    /// </summary>
    public void SendRequest(NetworkManager.ConnectionType connectionType, byte[] byteArray)
    {
        networkMng.SendRequest(connectionType, byteArray);
    }

    public void SendRequest(NetworkManager.ConnectionType connectionType, golf.req r)
    {
        networkMng.SendRequest(connectionType, r);
    }

    /// <summary>
    /// Forwards handlers for specific server message types to NetworkManager. These stay registered
    /// separately from the four connection events.
    /// </summary>
    public void RegisterToEventByType(NetworkManager.EventType type, golf.req.type_enum messageType, NetworkEventHandler.EventHandler subscribeHandler)
    {
        networkMng.RegisterToEventByType(type, messageType, subscribeHandler);
    }
}
