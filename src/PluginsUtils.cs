using System;
using System.Globalization;
using UnityEngine;

// What the native plugins answer on a phone, answered from this machine and its settings:
// the build, the device, the language and the notification that started the game
// (environment variable GOLF_START_NOTIFICATION as "type" or "type:message_id").
public static class PluginsUtils
{
    public static bool IsDevelopmentBuild()
    {
        return Debug.isDebugBuild;
    }

    public static string GetVersionString()
    {
        return Application.version;
    }

    // Android version code from the version name: 1.2.3 -> 10203.
    public static string GetVersionCode()
    {
        string[] parts = Application.version.Split('.');
        int code = 0;
        for (int i = 0; i < 3; i++)
        {
            int part = 0;
            if (i < parts.Length)
            {
                int.TryParse(parts[i], out part);
            }
            code = code * 100 + part;
        }
        return code.ToString();
    }

    public static string GetVersionType()
    {
        return IsDevelopmentBuild() ? "DEV" : "RELEASE";
    }

    // No push service on this machine: no token to register.
    public static string GetRemoteNotificationToken()
    {
        return string.Empty;
    }

    public static string GetUserId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetLocale()
    {
        string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        return language == "iv" ? "en" : language;
    }

    public static string GetStartNotificationType()
    {
        return StartNotification(0);
    }

    public static string GetStartNotificationMessageId()
    {
        return StartNotification(1);
    }

    public static float GetNativeRealtimeSinceStartup()
    {
        return Time.realtimeSinceStartup;
    }

    private static string StartNotification(int part)
    {
        string[] parts = (Environment.GetEnvironmentVariable("GOLF_START_NOTIFICATION") ?? string.Empty).Split(':');
        return part < parts.Length ? parts[part] : string.Empty;
    }
}
