// The start: does what the Unity engine does when the game is launched. It creates the root objects
// of the boot scene (the game's own manager components, with the values the scene's inspector gives
// them), runs the player loop, and passes on what a player or the system does, read from standard
// input one command per line:
//   tap TYPE.METHOD [NAME] [ARG]  the button handler a prefab wires, on the active component of TYPE
//                          (on the object NAME, where several show, or #N: the N-th shown); ARG: the value a widget sends with
//                          it, e.g. the index of a picked drop-down item
//   type TYPE.FIELD TEXT   the player types TEXT into the input field FIELD of the active TYPE
//   drag x0 y0 x1 y1       pointer down, moved over frames, up (screen pixels)
//   key escape             the back key
//   read TYPE              logs the texts the player sees on the shown UI object of TYPE
//   wait SECONDS           run frames for that much game time
//   pause SECONDS          the application goes to the background for that long and comes back
//   quit                   (also at the end of input)
// Settings: the game server's port (first argument, or GOLF_SERVER_PORT; default 7777) and
// GOLF_TIME_SCALE, game seconds run per real second (default 10; networking needs some real time).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
    // The boot scene: objects ("Parent/Child" for a child) and their components. A reference the
    // scene's inspector sets is found among the objects already awake, so the referenced ones come first.
    private static readonly string[][] BootScene =
    {
        new[] { "Elements3D", "Elements3D" },
        new[] { "Elements3D/Camera", "Camera", "Animation" },
        new[] { "Elements3D/Menu" },
        new[] { "Elements3D/Boxes" },
        new[] { "Elements3D/Boxes/Box", "Box3d" },
        new[] { "Elements3D/Boxes/CardsPositions" },
        new[] { "Elements3D/Boxes/CardsRoot" },
        new[] { "ThePlayer", "GolfPlayer", "MonkeyAgent", "CheckBallStuck" },
        new[] { "ThePlayer/Ball", "Rigidbody", "SphereCollider", "BallPhysics", "BallCollision", "PlayerHoleMagnet" },
        new[] { "ThePlayer/BallContainer" },
        new[] { "ThePlayer/BallContainer/BallGfx", "MeshRenderer" },
        new[] { "ThePlayer/BallContainer/Trails" },
        new[] { "ThePlayer/ShotCursor", "ShotCursor" },
        new[] { "ThePlayer/Shadow", "ShadowManager" },
        new[] { "ThePlayer/Trajectory", "ShotTrajectoryHandler" },
        new[] { "ThePlayer/TrajectoryParabolic", "LineRenderer", "ShotTrajectoryPreviewParabolic" },
        new[] { "ThePlayer/ClubStats", "ClubStatHandler" },
        new[] { "ThePlayer/ClubStatHandlerForMonkeys", "ClubStatHandler" },
        new[] { "GameManager", "GameManager", "Preloader", "LoginManager", "PlayerData" },
        new[] { "NetworkManager", "GolfNetworkManager" },
        new[] { "ConfigurationManager", "ConfigurationManager", "LocalizationManager" },
        new[] { "TimeManager", "TimeManager", "GameConstants", "AntiTimeCheatService" },
        new[] { "Downloads", "EnvAndHolesDownloadsManager", "TierImagesDownloadsManager", "MonkeyDatabasesDownloadManager",
                "CustomizationDownloadsManager", "ResourcesUnloaderManager", "DynamicImageCacher" },
        new[] { "UIManager", "UIManager", "UICamera3DManager", "UIFlyersRequestsManager", "GolfBackButton" },
        new[] { "GameplayManagers", "StageManager", "CameraManager", "CameraPlanesManager", "InputsManager", "InputProvider",
                "InputBall",
                "EffectsManager", "MovingOBJManager", "GameAudioManager", "AudioRequestsManager", "UIParticlesManager",
                "RenderTextureGenerator" },
        new[] { "GameplayManagers/CameraContainer", "CameraRotator", "CameraFollow" },
        new[] { "GameplayManagers/CameraInput", "InputCameraCircle" },
        new[] { "GameplayManagers/CameraContainer/MainCamera", "Camera", "GameCamera" },
        new[] { "EconomyManagers", "ClubsManager", "BallPowerManager", "BoxesManager", "DealsManager", "GolfDailyDealsManager",
                "SoftPurchasesManager", "LuckyShotManager", "FreeCoinsDataHandler", "CustomizationDataHolder",
                "CharacterCustomizationManager", "PlayerCustomizationDataManager", "GolfOpponentsCustomizationManager",
                "AchievementsManager" },
        new[] { "TutorialManager", "TutorialManager" },
        new[] { "NotificationsManager", "GolfNotification.NotificationsManager" },
        new[] { "SocialManagers", "FriendsManager", "StrangerUsersManager", "LeaderboardsManager", "ChatManager", "GolfGifts",
                "FacebookInviteLogin" },
        new[] { "Services", "GolfFacebook", "GolfInApps", "GolfVideoAds", "GolfAnalytics", "GolfAdjust", "GolfABTests",
                "GolfPromotions", "GolfTriggeredPromotions", "GolfPom", "GolfNewsfeed", "GolfGDPR", "GolfRateIt",
                "ElmeMex.CompanyInfo.CompanyInfoManager" },
    };

    private static float realSecondsPerFrame;

    public static int Main(string[] args)
    {
        string portSetting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GOLF_SERVER_PORT");
        int port = string.IsNullOrEmpty(portSetting) ? 7777 : int.Parse(portSetting);
        string scaleSetting = Environment.GetEnvironmentVariable("GOLF_TIME_SCALE");
        float timeScale = string.IsNullOrEmpty(scaleSetting) ? 10f : float.Parse(scaleSetting, CultureInfo.InvariantCulture);
        realSecondsPerFrame = PlayerLoop.FrameTime / timeScale;

        LoadBootScene(port);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            Debug.Log("> " + line.Trim());
            if (words[0] == "quit")
            {
                break;
            }
            Command(words);
            LogShownUI();
        }

        Application.Quit();
        return 0;
    }

    public static void LoadBootScene(int port)
    {
        PlayerLoop.DestroyAll();
        Assembly game = typeof(GameStateHandler).Assembly;
        Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
        List<Component> components = new List<Component>();
        foreach (string[] entry in BootScene)
        {
            int slash = entry[0].LastIndexOf('/');
            GameObject go = new GameObject(entry[0].Substring(slash + 1));
            if (slash < 0)
            {
                go.SetActive(false);
            }
            else
            {
                go.transform.SetParent(objects[entry[0].Substring(0, slash)].transform, false);
            }
            objects[entry[0]] = go;
            foreach (string name in entry.Skip(1))
            {
                Type type = game.GetType(name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + name);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogWarning("Boot scene: " + name + " is not in the game yet");
                    continue;
                }
                components.Add(go.AddComponent(type));
            }
        }
        foreach (Component component in components)
        {
            SetInspectorValues(component, port, objects);
        }
        if (Debug.isDebugBuild)
        {
            // A development build's debug overlays, prefab instances on the boot scene's UI.
            foreach (string overlay in new[] { "UIDebugConfigurationPage", "UIPhysicsDiagnosticsTool" })
            {
                objects[overlay] = ((Component)UnityEngine.Object.Instantiate(Resources.Load(overlay, game.GetType(overlay)))).gameObject;
            }
        }
        foreach (GameObject go in objects.Values.Where(o => o.transform.parent == null))
        {
            go.SetActive(true);
        }
        // The configuration files and bundles come from the server stand-in (GOLF_CONFIG_PORT, default 7780):
        // a custom URL, as a tester sets one on the debug page.
        string configPort = Environment.GetEnvironmentVariable("GOLF_CONFIG_PORT");
        string configUrl = "http://127.0.0.1:" + (string.IsNullOrEmpty(configPort) ? "7780" : configPort);
        BuildConfigurationHandling.ConfigurationData.SetCustomData(configUrl);
        BuildConfigurationHandling.AssetBundlePathData.SetCustomData(configUrl);
    }

    private static void SetInspectorValues(Component component, int port, Dictionary<string, GameObject> objects)
    {
        Type type = component.GetType();
        if (type.Name == "GolfNetworkManager")
        {
            // One entry per server category, in the order the game indexes them; every game server is
            // this machine's stand-in; Live is the default of the LIVE build set, Development of the DEVELOPMENT one.
            FieldInfo listField = type.GetField("serverDataList");
            Type serverType = listField.FieldType.GetGenericArguments()[0];
            Type categories = serverType.GetNestedType("ServerCategory");
            System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(listField.FieldType);
            foreach (object category in Enum.GetValues(categories))
            {
                object server = Activator.CreateInstance(serverType);
                Set(server, "Category", category);
                Set(server, "Url", "127.0.0.1");
                Set(server, "ServerPort", port);
                Set(server, "DisplayName", category.ToString());
                Set(server, "Id", ((int)category).ToString());
                if (category.ToString() == "Live" || category.ToString() == "Development")
                {
                    FieldInfo set1 = serverType.GetField("DefaultForSet1");
                    set1.SetValue(server, Enum.Parse(set1.FieldType, category.ToString().ToUpperInvariant()));
                }
                list.Add(server);
            }
            listField.SetValue(component, list);
        }
        else if (type.Name == "NotificationsManager")
        {
            // The scene's toast widgets, one per notification type.
            FieldInfo listField = type.GetField("NotificationGameObjectsList");
            Type entryType = listField.FieldType.GetGenericArguments()[0];
            System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(listField.FieldType);
            string[][] widgets =
            {
                new[] { "FriendOnline", "FriendOnlineNotification" }, new[] { "FriendChallange", "FriendChallengeNotification" },
                new[] { "ChallengeMatchStart", "ChallengeMatchStartNotification" }, new[] { "ChallengeHostChanged", "ChallengeHostChangedNotification" },
            };
            foreach (string[] widget in widgets)
            {
                GameObject go = new GameObject(widget[1]);
                go.transform.SetParent(component.transform, false);
                object entry = Activator.CreateInstance(entryType);
                Set(entry, "type", Enum.Parse(entryType.GetField("type").FieldType, widget[0]));
                Set(entry, "notificationGameObject", go.AddComponent(type.Assembly.GetType("GolfNotification." + widget[1])));
                list.Add(entry);
            }
            listField.SetValue(component, list);
        }
        else if (type.Name == "Elements3D")
        {
            Transform root = component.transform;
            Set(component, "Cam", root.Find("Camera").GetComponent<Camera>());
            Set(component, "MenuElements", root.Find("Menu").gameObject);
            object boxes = Activator.CreateInstance(type.GetNestedType("Boxes3D"));
            Set(boxes, "Root", root.Find("Boxes").gameObject);
            Set(boxes, "Box3DRef", root.Find("Boxes/Box").gameObject.GetComponent("Box3d"));
            Set(boxes, "CardsPositions", root.Find("Boxes/CardsPositions"));
            Set(boxes, "CardsRoot", root.Find("Boxes/CardsRoot"));
            Set(component, "Boxes3DElements", boxes);
            // The places a chest's cards fly to, one setup per card count ("_3Card": three places in a row).
            for (int n = 2; n <= 4; n++)
            {
                Transform setup = new GameObject("_" + n + "Card").transform;
                setup.SetParent(root.Find("Boxes/CardsPositions"), false);
                for (int i = 0; i < n; i++)
                {
                    GameObject place = new GameObject("Place" + i);
                    place.transform.SetParent(setup, false);
                    place.transform.localPosition = new Vector3(i - (n - 1) / 2f, 0f, 0f);
                }
            }
        }
        else if (type.Name == "UICamera3DManager")
        {
            // The menu's 3D camera, animated between the main view and the chest views.
            Set(component, "camAnim", objects["Elements3D/Camera"].GetComponent<Animation>());
            Set(component, "CamRoot", objects["Elements3D/Camera"].transform);
        }
        else if (type.Name == "GolfPlayer")
        {
            Set(component, "ballRigidbody", component.GetComponentInChildren<Rigidbody>(true));
            Transform root = component.transform;
            Set(component, "ballContainer", root.Find("BallContainer"));
            Set(component, "BallGfxTransform", root.Find("BallContainer/BallGfx"));
            Set(component, "BallMesh", root.Find("BallContainer/BallGfx").GetComponent<MeshRenderer>());
            Set(component, "trailsContainer", root.Find("BallContainer/Trails").gameObject);
            Set(component, "shotCursorContainer", root.Find("ShotCursor"));
            // The ball's radius is the one BallPhysics spins it with; the ground under it is found on the Ground layer.
            root.Find("Ball").GetComponent<SphereCollider>().radius = 0.1f;
            Set(component, "GodRayMask", (LayerMask)LayerMask.GetMask("Ground"));
        }
        else if (type.Name == "ShadowManager")
        {
            Set(component, "ball", component.transform.parent.Find("Ball"));
            Set(component, "groundLayer", (LayerMask)LayerMask.GetMask("Ground"));
        }
        else if (type.Name == "StageManager")
        {
            // The flag prefab a hole puts on its cup: the flag and its graphics.
            GameObject flag = new GameObject("HoleFlag");
            flag.transform.SetParent(component.transform, false);
            new GameObject("Gfx").transform.SetParent(flag.transform, false);
            flag.AddComponent(type.Assembly.GetType("HoleFlag"));
            Set(component, "FlagPrefab", flag);
        }
        else if (type.Name == "GameManager")
        {
            Set(component, "ThePlayer", objects["ThePlayer"].GetComponent(type.Assembly.GetType("GolfPlayer")));
        }
        else if (type.Name == "CameraFollow")
        {
            Set(component, "CanMove", true);
        }
        else if (type.Name == "GameCamera")
        {
            // The gameplay camera looks at the player's ball.
            Set(component, "TargetPlayer", objects["ThePlayer/BallContainer/BallGfx"]);
        }
        else if (type.Name == "ShotTrajectoryPreviewParabolic")
        {
            Set(component, "lineRenderer", component.GetComponent<LineRenderer>());
            // Hidden until GolfPlayer.SetShotTrajectory shows it for a lofted shot (it finds it among inactive children).
            component.gameObject.SetActive(false);
        }
        else if (type.Name == "InputsManager")
        {
            Set(component, "inputCameraCircle", component.transform.Find("CameraInput").GetComponent(type.Assembly.GetType("InputCameraCircle")));
            Set(component, "inputBall", component.GetComponent(type.Assembly.GetType("InputBall")));
        }
        else if (type.Name == "InputCameraCircle")
        {
            // A gameplay object: it starts once the configuration is parsed, so its Start reads the configured values.
            GameObject input = component.gameObject;
            input.SetActive(false);
            objects["ConfigurationManager"].GetComponent<ConfigurationManager>().ConfigurationFileProcessed += () => input.SetActive(true);
        }
        else if (type.Name == "CameraManager")
        {
            // The gameplay camera in its container, and the rotation settings of the Circle and Sliding inputs.
            Transform container = component.transform.Find("CameraContainer");
            Set(component, "CameraContainer", container);
            Set(component, "MainCamera", container.Find("MainCamera").GetComponent<Camera>());
            container.Find("MainCamera").tag = "MainCamera";
            // Behind and above the ball (the game sets the offset), looking down at it.
            container.Find("MainCamera").localRotation = Quaternion.Euler(30f, 0f, 0f);
            FieldInfo listField = type.GetField("RotationSettings");
            System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(listField.FieldType);
            foreach (string name in new[] { "Circle", "Sliding" })
            {
                object settings = Activator.CreateInstance(listField.FieldType.GetGenericArguments()[0]);
                Set(settings, "Name", name);
                Set(settings, "FriciotnMult", 6f);
                Set(settings, "MaxSpeed", 20f);
                Set(settings, "SpeedMult", 498f);
                list.Add(settings);
            }
            listField.SetValue(component, list);
        }
        else if (type.Name == "PlayerData")
        {
            Set(component, "defaultAvatarSprite", Resources.Load<Sprite>("avatars/default"));
        }
        else if (type.Name == "ConfigurationManager")
        {
            // The configuration files the build ships (Resources/).
            Set(component, "TestConfigurationFile", Resources.Load<TextAsset>("GameConfiguration"));
            Set(component, "TestValueMapFile", Resources.Load<TextAsset>("ValueMap"));
            Set(component, "TestLocalizationFile", Resources.Load<TextAsset>("translations"));
            Set(component, "TestTreatABTestConfigFile", Resources.Load<TextAsset>("TreatABTestConfiguration"));
            Type promoType = type.GetNestedType("PromoSystemData");
            object promoSystem = Activator.CreateInstance(promoType);
            Set(promoSystem, "PromoSystemID", "PromoSystem");
            Set(promoSystem, "PromoTextAsset", Resources.Load<TextAsset>("PromoSystem"));
            Array promoSystems = Array.CreateInstance(promoType, 1);
            promoSystems.SetValue(promoSystem, 0);
            Set(component, "PromoSystems", promoSystems);
        }
        else if (type.Name == "GolfDailyDealsManager")
        {
            // The shop's daily offer prefabs: a banner offer and a basic offer.
            Type item = type.Assembly.GetType("UIDailyDealsOfferItem");
            Set(component, "DailyDealsOfferPrefab", new[] { "UIDailyDealsOfferBanner", "UIDailyDealsOfferBasic" }
                .Select(n => ((Component)Resources.Load(n, item)).gameObject).ToArray());
        }
        else if (type.Name == "TutorialManager")
        {
            // Its states are its children: type, id, steps, hard; each is saved on the server when entered,
            // steps once on entering and goes on to the next when done. The practice hole is hole 1.
            AddTutorialState(component, "FirstGameplayTutorial", 0, 1, true, "tutorialHoleID", 1);
            AddTutorialState(component, "MatchWithBotFirstGameplay", 1, 1, false);
            AddTutorialState(component, "TimedBoxTutorial", 2, 7, false);
        }
    }

    private static void AddTutorialState(Component manager, string typeName, int id, int steps, bool isHard, params object[] fieldsAndValues)
    {
        Type type = manager.GetType().Assembly.GetType(typeName);
        if (type == null)
        {
            Debug.LogWarning("Boot scene: " + typeName + " is not in the game yet");
            return;
        }
        GameObject go = new GameObject(typeName);
        go.transform.SetParent(manager.transform, false);
        Component state = go.AddComponent(type);
        Set(state, "id", id);
        Set(state, "steps", steps);
        Set(state, "isHard", isHard);
        Set(state, "saveStateOnServer", true);
        Set(state, "autoStepWhenEntered", true);
        Set(state, "autoNextStateWhenExited", true);
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            Set(state, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
        }
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static void Command(string[] words)
    {
        switch (words[0])
        {
            case "tap":
                Tap(words[1], words.Skip(2).ToArray());
                Frame();
                break;
            case "type":
                TypeText(words[1], string.Join(" ", words.Skip(2)));
                Frame();
                break;
            case "drag":
                float[] p = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                const int steps = 10;
                for (int i = 0; i <= steps; i++)
                {
                    Input.SetPointer(Vector3.Lerp(new Vector3(p[0], p[1], 0f), new Vector3(p[2], p[3], 0f), i / (float)steps), i == 0 ? 1 : 2);
                    Frame();
                }
                Input.SetPointer(new Vector3(p[2], p[3], 0f), 3);
                Frame();
                break;
            case "read":
                foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>()
                    .Where(t => t.GetComponentsInParent<MonoBehaviour>().Any(c => c.GetType().Name == words[1]) && !string.IsNullOrEmpty(t.text)))
                {
                    Debug.Log(words[1] + " " + text.name + ": " + text.text);
                }
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Frame();
                break;
            case "wait":
                RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "pause":
                PlayerLoop.SendApplicationMessage("OnApplicationPause", true);
                Time.PassPaused(float.Parse(words[1], CultureInfo.InvariantCulture));
                PlayerLoop.SendApplicationMessage("OnApplicationPause", false);
                Frame();
                break;
            default:
                Debug.LogWarning("Unknown command: " + string.Join(" ", words));
                break;
        }
    }

    private static MonoBehaviour FindActive(string command, string typeName, string objectName)
    {
        int nth = objectName != null && objectName.StartsWith("#") ? int.Parse(objectName.Substring(1)) : 1;
        MonoBehaviour component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .Where(c => (c.GetType().Name == typeName || c.GetType().FullName == typeName) && (objectName == null || objectName.StartsWith("#") || c.gameObject.name == objectName))
            .Skip(nth - 1).FirstOrDefault();
        if (component == null)
        {
            Debug.LogWarning(command + ": no active " + typeName + (objectName == null ? "" : " on " + objectName));
        }
        return component;
    }

    // The last words are the handler's parameters (those without a default value); a word before them names the object.
    private static void Tap(string target, string[] words)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot);
        string methodName = target.Substring(dot + 1);
        MonoBehaviour first = FindActive("tap", typeName, null);
        MethodInfo method = first == null ? null : first.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(a => !a.HasDefaultValue) <= words.Length);
        if (first != null && method == null)
        {
            Debug.LogWarning("tap: " + typeName + " has no " + methodName);
            return;
        }
        int argCount = method == null ? 0 : method.GetParameters().Count(a => !a.HasDefaultValue);
        MonoBehaviour component = words.Length > argCount ? FindActive("tap", typeName, words[0]) : first;
        if (component == null)
        {
            return;
        }
        string[] args = words.Skip(words.Length - argCount).ToArray();
        try
        {
            method.Invoke(component, method.GetParameters().Select((a, i) => i < argCount
                ? Convert.ChangeType(args[i], a.ParameterType, CultureInfo.InvariantCulture) : a.DefaultValue).ToArray());
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    private static void TypeText(string target, string text)
    {
        int dot = target.LastIndexOf('.');
        MonoBehaviour component = FindActive("type", target.Substring(0, dot), null);
        if (component == null)
        {
            return;
        }
        UnityEngine.UI.InputField field = (UnityEngine.UI.InputField)component.GetType()
            .GetField(target.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(component);
        field.text = text;
        field.onEndEdit.Invoke(text);
    }

    private static string shownUI;

    // What the player now sees: the pages, popups and shared objects UIManager lists as shown, when they changed.
    private static void LogShownUI()
    {
        Type manager = typeof(GameStateHandler).Assembly.GetType("UIManager");
        object ui = manager == null ? null : manager.GetProperty("Instance").GetValue(null);
        if (ui == null)
        {
            return;
        }
        System.Collections.IEnumerable shown = (System.Collections.IEnumerable)manager.GetMethod("GetAllActiveObjects").Invoke(ui, null);
        string now = string.Join(", ", shown.Cast<object>().Select(o => o.GetType().Name));
        if (now != shownUI)
        {
            shownUI = now;
            Debug.Log("UI shown: " + now);
        }
    }

    private static void RunFor(float seconds)
    {
        float end = Time.unscaledTime + seconds;
        while (Time.unscaledTime < end)
        {
            Frame();
        }
    }

    private static void Frame()
    {
        PlayerLoop.RunFrame();
        Input.EndFrame();
        Thread.Sleep(TimeSpan.FromSeconds(realSecondsPerFrame));
    }
}
