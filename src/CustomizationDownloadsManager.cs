using System.Collections.Generic;

/// <summary>
/// The customization asset bundles the player needs: the packages of the owned items' models,
/// brought in line with the server's collection after each session.
/// </summary>
public class CustomizationDownloadsManager : Manager<CustomizationDownloadsManager>
{
    private readonly List<string> neededPackages = new List<string>();

    public List<string> NeededPackages
    {
        get { return neededPackages; }
    }

    public void SynchBundleIdsWithServer()
    {
        neededPackages.Clear();
        foreach (Club club in Manager<ClubsManager>.Get().GetClubList())
        {
            string package = club.Config.AssetBundlePakageName;
            if (club.IsOwned() && !string.IsNullOrEmpty(package) && !neededPackages.Contains(package))
            {
                neededPackages.Add(package);
            }
        }
    }
}
