/// <summary>
/// Environment configuration
/// </summary>
public class EnvironmentConfig
{
    public int ID;
    public string SceneName;
    public AssetBundles.BundleDownloadRule DownloadRule;

    public EnvironmentConfig()
    {
    }

    /// <summary>
    /// Sets all three fields. The parameterless constructor leaves ID at 0, SceneName null and
    /// DownloadRule at its enum's zero value.
    /// </summary>
    public EnvironmentConfig(int id, string sceneName, AssetBundles.BundleDownloadRule bundleDownloadRule)
    {
        ID = id;
        SceneName = sceneName;
        DownloadRule = bundleDownloadRule;
    }
}
