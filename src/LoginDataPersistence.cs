using golf;
using UnityEngine;

// The login tokens kept between starts (PlayerPrefs).
public static class LoginDataPersistence
{
    private const string TokenKey = "login_token_";
    private const string AlternateTokenKey = "login_alternate_token";
    private const string RealmKey = "login_realm";

    public static string GetSavedToken(create_session.realm_enum realm)
    {
        return PlayerPrefs.GetString(TokenKey + realm, string.Empty);
    }

    public static void SaveToken(create_session.realm_enum realm, string token)
    {
        PlayerPrefs.SetString(TokenKey + realm, token);
        PlayerPrefs.SetInt(RealmKey, (int)realm);
        PlayerPrefs.Save();
    }

    public static create_session.realm_enum GetSavedRealm()
    {
        return (create_session.realm_enum)PlayerPrefs.GetInt(RealmKey, (int)create_session.realm_enum.Guest);
    }

    public static string GetAlternateToken()
    {
        return PlayerPrefs.GetString(AlternateTokenKey, string.Empty);
    }

    public static void SaveAlternateToken(string token)
    {
        PlayerPrefs.SetString(AlternateTokenKey, token);
        PlayerPrefs.Save();
    }

    public static void Clear()
    {
        PlayerPrefs.DeleteKey(TokenKey + create_session.realm_enum.Guest);
        PlayerPrefs.DeleteKey(TokenKey + create_session.realm_enum.Facebook);
        PlayerPrefs.DeleteKey(AlternateTokenKey);
        PlayerPrefs.DeleteKey(RealmKey);
        PlayerPrefs.Save();
    }
}
