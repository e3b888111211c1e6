/*
 * Offers a guest player the Facebook invite/login popup after winning certain levels. When
 * configuration is processed, a comma-separated level list is parsed into an array. OnMatchWon
 * shows the popup only for a guest with no saved Facebook token, on a listed level, unless a
 * per-user, per-level PlayerPrefs flag written by SetFacebookInviteLoginAlreadyShown is set.
 */
using UnityEngine;

public class FacebookInviteLogin : Manager<FacebookInviteLogin>
{
    private int[] facebookInviteLoginLevelsConfig;
    public static FacebookInviteLogin Instance { get { return Get(); } }

    public FacebookInviteLogin() { }

    void Start()
    {
        ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigDataParsed;
    }

    void OnConfigDataParsed()
    {
        // Reset first so a missing, empty or "none" value leaves no levels, and a later reparse
        // replaces older ones.
        facebookInviteLoginLevelsConfig = new int[0];

        string levels = ConfigurationManager.Instance.GeneralConfigs.GetStringValue("facebookInviteLoginLevels", string.Empty);

        if(!string.IsNullOrEmpty(levels) && levels != "none")
        {
            string[] levelsStrings = levels.Split(',');

            int size = levelsStrings.Length;
            facebookInviteLoginLevelsConfig = new int[levelsStrings.Length];

            for(int i = 0; i < size; i++)
            {
                // Each entry must be an integer or int.Parse throws; for example "5,10" yields {5,
                // 10}.
                facebookInviteLoginLevelsConfig[i] = int.Parse(levelsStrings[i]);
            }
        }
    }

    bool FacebookInviteLoginAlreadyShown(int level)
    {
        string userId = PlayerData.Instance.Id;
        // A key such as "abc_fb_InviteLogin_5" (user "abc", level 5) reads as 0 when never set.
        int alreadyShown = PlayerPrefs.GetInt(userId + "_fb_InviteLogin_" + level, 0);
        return alreadyShown == 1;
    }

    public void OnMatchWon(int level)
    {
        bool userIsGuest = LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.Guest;
        bool userTokenNull = LoginDataPersistence.GetSavedToken(golf.create_session.realm_enum.Facebook) == string.Empty;

        if(userIsGuest && userTokenNull)
        {
            for(int i = 0; i < facebookInviteLoginLevelsConfig.Length; i++)
            {
                if(level == facebookInviteLoginLevelsConfig[i])
                {
                    if(!FacebookInviteLoginAlreadyShown(level))
                    {
                        UIManager.Instance.UIPopupPriorityManager.ShowFacebookInviteLogin();
                    }
                    break;
                }
            }                
        }
    }

    public void SetFacebookInviteLoginAlreadyShown(int level)
    {
        string userId = PlayerData.Instance.Id;
        PlayerPrefs.SetInt(userId + "_fb_InviteLogin_" + level, 1);
        // Writes the flag to disk at once so it survives an abrupt exit.
        PlayerPrefs.Save();
    }

}
