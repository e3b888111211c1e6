using System;

public static class UIUtils
{
    /// <summary>
    /// "h:mm:ss" from a number of seconds; an hour count below ten gets singleDigitHourPrefix in front
    /// ("0" gives "01:05:09", an empty string "1:05:09").
    /// </summary>
    public static string SecondsToTimeString(float seconds, string singleDigitHourPrefix)
    {
        int total = Math.Max(0, (int)seconds);
        int hours = total / 3600;
        int minutes = (total / 60) % 60;
        int secs = total % 60;
        string hoursText = hours < 10 ? singleDigitHourPrefix + hours : hours.ToString();
        return hoursText + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
    }

    /// <summary>
    /// The whole hours in a number of seconds, as "3h".
    /// </summary>
    public static string SecondsToTimeStringOnlyHours(int seconds)
    {
        return (Math.Max(0, seconds) / 3600) + "h";
    }

    /// <summary>
    /// A number of seconds as whole seconds, as "75s".
    /// </summary>
    public static string SecondsToTimeStringOnlySeconds(float seconds)
    {
        return Math.Max(0, (int)seconds) + "s";
    }

    /// <summary>
    /// The two largest units of a time span: "2d 03h", "1h 05m", "4m 09s" or "9s".
    /// </summary>
    public static string SecondsToTimeStringShort(TimeSpan time)
    {
        if (time.Days > 0)
        {
            return time.Days + "d " + time.Hours.ToString("00") + "h";
        }
        if (time.Hours > 0)
        {
            return time.Hours + "h " + time.Minutes.ToString("00") + "m";
        }
        if (time.Minutes > 0)
        {
            return time.Minutes + "m " + time.Seconds.ToString("00") + "s";
        }
        return Math.Max(0, time.Seconds) + "s";
    }
}
