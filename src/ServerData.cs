using System;

// One game-server entry of GolfNetworkManager.serverDataList (set in the inspector).
[Serializable]
public class ServerData
{
    public enum ServerCategory
    {
        Staging,
        Jaldetec,
        Development,
        Local,
        Renvedex,
        Gentile,
        Live,
        Lorledor,
        Test
    }

    public ServerCategory Category;
    public string Url;
    public int ServerPort;
    public string DisplayName;
    public string Id;
    public BuildConfigurationPredefinedSet DefaultForSet1;
    public BuildConfigurationPredefinedSet DefaultForSet2;
    public BuildConfigurationPredefinedSet DefaultForSet3;

    // What the server said about itself in the last session_state.
    public golf.server_props Props { get; private set; }

    public void SetProps(golf.server_props serverProps)
    {
        Props = serverProps;
    }
}
