/*
 * Holds a user's id and several name forms derived from a raw display name. The constructor
 * normalises the id, then builds DisplayName from the raw name and DisplayFirstName from that
 * DisplayName. The static builders trim names only when ConfigurationManager and its
 * GeneralConfigs exist and the name lacks the guest prefix; otherwise they return the input
 * unchanged. Clone rebuilds from Id and the raw name, so the derived names are recomputed.
 */
using System;

// Stores information about a user's details that will be the same across all scenes.
public class CoreUserDetails
{

    public const string GUEST_PREFIX = "Guest_";

    public CoreUserDetails(string userId, string displayName)
    {
        // A null or empty id is stored as String.Empty.
        this.Id = !string.IsNullOrEmpty(userId) ? userId : String.Empty;
        this.DisplayNameRaw = displayName;
        this.DisplayName = BuildDisplayName(displayName);
        // Works on the already built DisplayName, not the raw name, so separator trimming runs a
        // second time.
        this.DisplayFirstName = BuildFirstName(this.DisplayName);
    }
	
    public string Id { get; private set; }
    public string DisplayNameRaw { get; private set; }
    public string DisplayName { get; private set; }
    public string DisplayFirstName { get; private set; }

    public static string BuildDisplayName(string str)
    {
        // The separator comes from the "usernameLimitCharacters" config value, defaulting to "_".
        if (ConfigurationManager.Instance != null && ConfigurationManager.Instance.GeneralConfigs != null && !CoreUserDetails.IsGuest(str))
        {
            string name_separator = ConfigurationManager.Instance.GeneralConfigs.GetStringValue("usernameLimitCharacters", "_").ToString();
            str = GameUtils.GetSubstringBeforeLastOcurrenceOf(str, name_separator);
        }
        return str;
    }
    
    public static string BuildFirstName(string str)
    {
        string s = str;
        
        if (ConfigurationManager.Instance != null && ConfigurationManager.Instance.GeneralConfigs != null && !CoreUserDetails.IsGuest(str))
        {
            string name_separator = ConfigurationManager.Instance.GeneralConfigs.GetStringValue("usernameLimitCharacters", "_").ToString();
            s = GameUtils.GetSubstringBeforeLastOcurrenceOf(str, name_separator);
            // Keeps the text before the first space, so "Ann Lee" becomes "Ann".
            s = s.Split(' ')[0];
            return s;
        }
        return str;
    }

    public static string BuildDisplayNameFromFacebookName(string str)
    {
        // Cuts at the first space rather than at the configured separator.
        if (ConfigurationManager.Instance != null && ConfigurationManager.Instance.GeneralConfigs != null && !CoreUserDetails.IsGuest(str))
        {
            str = GameUtils.GetSubstringBeforeFirstOcurrenceOf(str, " ");
        }
        return str;
    }

    public bool IsGuest()
    {
        return CoreUserDetails.IsGuest(DisplayName);
    }

    public static bool IsGuest(string name)
    {
        // Expects a non-null name, and the prefix match is case-sensitive.
        return name.StartsWith(GUEST_PREFIX);
    }

    public bool DisplayNameContains(string str)
    {
        // Lowercases both sides so the match ignores case.
        return DisplayName.ToLower().Contains(str.ToLower());
    }

    public CoreUserDetails Clone()
    {
        // Passes the raw name so the derived names are rebuilt under the current config.
        return (new CoreUserDetails(Id, DisplayNameRaw));
    }
}
