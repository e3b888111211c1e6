using System;
using UnityEngine;

/// <summary>
/// The free coins and free chest timers from the server's free_bonus status: when each is ready,
/// the time to the next one, and a call to the listeners when one becomes ready.
/// </summary>
public class FreeCoinsDataHandler : MonoBehaviour
{
    public static FreeCoinsDataHandler Instance;

    public Action OnRewardReadyListeners;

    private double coinsReadyAt = -1d;
    private double chestReadyAt = -1d;
    private bool coinsReadyNotified;
    private bool chestReadyNotified;

    public int FreeCoinsAmount { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void UpdateData(golf.free_bonus status)
    {
        if (status == null)
        {
            return;
        }
        double now = Time.realtimeSinceStartupAsDouble;
        coinsReadyAt = now + status.coins_seconds_remaining;
        chestReadyAt = now + status.chest_seconds_remaining;
        FreeCoinsAmount = status.coins_amount;
        coinsReadyNotified = status.coins_seconds_remaining <= 0;
        chestReadyNotified = status.chest_seconds_remaining <= 0;
        NotifyListeners();
    }

    // notify: tell the listeners now if the bonus is ready.
    public bool IsFreeCoinsBonusReady(bool notify)
    {
        bool ready = coinsReadyAt >= 0f && TimeToNextFreeCoinsBonus() <= 0f;
        if (ready && notify)
        {
            NotifyListeners();
        }
        return ready;
    }

    public bool IsFreeChestBonusReady(bool notify)
    {
        bool ready = chestReadyAt >= 0f && TimeToNextFreeChestBonus() <= 0f;
        if (ready && notify)
        {
            NotifyListeners();
        }
        return ready;
    }

    public float TimeToNextFreeCoinsBonus()
    {
        return coinsReadyAt < 0d ? -1f : (float)Math.Max(0d, coinsReadyAt - Time.realtimeSinceStartupAsDouble);
    }

    public float TimeToNextFreeChestBonus()
    {
        return chestReadyAt < 0d ? -1f : (float)Math.Max(0d, chestReadyAt - Time.realtimeSinceStartupAsDouble);
    }

    void Update()
    {
        if (!coinsReadyNotified && IsFreeCoinsBonusReady(false))
        {
            coinsReadyNotified = true;
            NotifyListeners();
        }
        if (!chestReadyNotified && IsFreeChestBonusReady(false))
        {
            chestReadyNotified = true;
            NotifyListeners();
        }
    }

    void NotifyListeners()
    {
        if (OnRewardReadyListeners != null)
        {
            OnRewardReadyListeners();
        }
    }
}
