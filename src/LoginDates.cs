using System;
using UnityEngine;

// The dates of the first and of the latest sessions (PlayerPrefs).
public static class LoginDates
{
    private const string FirstLoginKey = "first_login_date";
    private const string LastLoginKey = "last_login_date";
    private const string PreviousLoginKey = "previous_login_date";

    public static void OnSessionState()
    {
        string now = DateTime.UtcNow.Ticks.ToString();
        if (!PlayerPrefs.HasKey(FirstLoginKey))
        {
            PlayerPrefs.SetString(FirstLoginKey, now);
        }
        PlayerPrefs.SetString(PreviousLoginKey, PlayerPrefs.GetString(LastLoginKey, now));
        PlayerPrefs.SetString(LastLoginKey, now);
        PlayerPrefs.Save();
    }
}
