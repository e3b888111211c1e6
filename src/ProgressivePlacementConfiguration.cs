/*
 * Tracks the progressive video-prize placement from session data. Receiving data enables the
 * placement and starts a cooldown countdown, measured against native realtime since startup. The
 * server can restart that countdown later. GetResetTime reports the seconds remaining, and
 * IsCompleted reports when the prize index has run past the prize list.
 */
using golf;
using System;
using UnityEngine;

public class ProgressivePlacementConfiguration : PlacementConfiguration
{
    int initCooldown;
    float initRealTimeSinceStartUp;
    video_progressive data;
    video_progressive prevData;
    bool canResetCooldown;
    bool isResetting;

    public ProgressivePlacementConfiguration()
    {
        isEnabled = false;
    }

    public void OnDataFromSessionStateReceived(video_progressive data)
    {
        // Null data disables the placement but leaves the earlier cooldown values in place.
        isEnabled = data != null;
        if (isEnabled)
        {
            initCooldown = data.cooldown;
            initRealTimeSinceStartUp = PluginsUtils.GetNativeRealtimeSinceStartup();
        }
        this.data = data;
        this.isResetting = false;
    }

    public int GetResetTime()
    {
        // A cooldown of -1 is returned as is, without counting down.
        if (initCooldown == -1)
        {
            return -1;
        }
        // Elapsed seconds are rounded and subtracted, then clamped at zero: a cooldown of 60 after
        // 12.6 seconds gives 60 - 13 = 47.
        int coolDown = initCooldown - Mathf.RoundToInt(PluginsUtils.GetNativeRealtimeSinceStartup() - initRealTimeSinceStartUp);
        if (coolDown < 0)
        {
            coolDown = 0;
        }
        return coolDown;
    }

    public void ResetCooldownFromServer(int cooldown)
    {
        initCooldown = cooldown;
        initRealTimeSinceStartUp = PluginsUtils.GetNativeRealtimeSinceStartup();
    }

    public video_progressive PrevData
    {
        get { return prevData; }
        set { prevData = value; }
    }

    public video_progressive Data
    {
        get { return data; }
        set { data = value; }
    }

    public bool CanResetCooldown
    {
        get { return canResetCooldown; }
        set { canResetCooldown = value; }
    }

    public bool IsResetting
    {
        get { return isResetting; }
        set { isResetting = value; }
    }

    public bool IsCompleted()
    {
        // The placement is completed once prize_index reaches prize_list.Count. With no data it is
        // never completed.
        if(data != null && data.prize_index >= data.prize_list.Count)
        {
            return true;
        }
        return false;
    }

}
