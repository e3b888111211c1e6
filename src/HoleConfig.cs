/// <summary>
/// Hole Configuration
/// </summary>
public class HoleConfig
{
    public int ID;
    public string HolePrefabName;
    public int EnvironemntId;
    public string Layout;
    public int Par;
    public int Difficulty;
    public bool DownloadBotsAssetBundle;
    public string BotsAssetBundleName;

    /// <summary>
    /// Copies each argument into its field. environmentId goes to EnvironemntId and diff to
    /// Difficulty. With no parameterless constructor, every field must be supplied.
    /// </summary>
    public HoleConfig(int id, string holePrefabName, int environmentId, string layout, int par, int diff, bool downloadBotsAssetBundle, string botsAssetBundleName)
    {
        ID = id;
        HolePrefabName = holePrefabName;
        EnvironemntId = environmentId;
        Layout = layout;
        Par = par;
        Difficulty = diff;
        DownloadBotsAssetBundle = downloadBotsAssetBundle;
        BotsAssetBundleName = botsAssetBundleName;
    }
}
