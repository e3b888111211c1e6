/*
 * Keeps an in-memory table of every configured ball power with its owned quantity, plus a second
 * table holding the powers the player has equipped. initialize rebuilds the full table from
 * configuration and must run first, because Equip, ConsumeBallPower and UpdateBallPowerQuantity
 * index that table directly. Equipping and unequipping write the equipped ids to PlayerPrefs as a
 * comma-separated string, and Load replays that string through Equip. Each quantity change ends by
 * calling Load, so saved ids that have gained stock are equipped again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BallPowerData
{
    public int Id;
    public int Quantity;
    public bool IsEquipped;
    public BallPowerConfig config;

    public BallPowerData()
    {
    }

    /// <summary>
    /// Starts with zero quantity and unequipped, and keeps the given config object as its config.
    /// </summary>
    public BallPowerData(BallPowerConfig cfg)
    {
        Id = cfg.ID;
        Quantity = 0;
        IsEquipped = false;
        config = cfg;
    }

    /// <summary>
    /// The config is looked up only when a configuration manager instance exists; otherwise it
    /// stays null.
    /// </summary>
    public BallPowerData(int id, int quantity = 0)
    {
        Id = id;
        Quantity = quantity;
        IsEquipped = false;
        if (ConfigurationManager.Instance)
        {
            config = ConfigurationManager.Instance.BallPowersConfigs.GetBallPowerConfig(id);
        }
    }
}

public class BallPowerManager : Manager<BallPowerManager>
{
    /// <summary>
    /// Every configured power keyed by id, filled by initialize.
    /// </summary>
    Dictionary<int, BallPowerData> BallPowersDataById = new Dictionary<int, BallPowerData>();
    /// <summary>
    /// Holds the same BallPowerData objects as the full table, so an IsEquipped flag set through
    /// one table is seen through the other.
    /// </summary>
    Dictionary<int, BallPowerData> EquippedBallPowersDataById = new Dictionary<int, BallPowerData>();

    public List<BallPowerData> GetEquippedBallPowers()
    {
        // Returns a new list, so callers can change it without touching the equipped table.
        List<BallPowerData> l = new List<BallPowerData>();
        foreach (BallPowerData bpd in EquippedBallPowersDataById.Values)
        {
            l.Add(bpd);
        }

        return l;
    }

    public void initialize()
    {
        // Empty all dictionaries
        BallPowersDataById = new Dictionary<int, BallPowerData>();
        EquippedBallPowersDataById = new Dictionary<int, BallPowerData>();

        List<BallPowerConfig> allBallPowers = ConfigurationManager.Instance.BallPowersConfigs.AllBallPowerList();
        foreach (BallPowerConfig cfg in allBallPowers)
        {
            BallPowerData data = new BallPowerData(cfg);
            BallPowersDataById.Add(data.Id, data);
        }
    }

    public BallPowerData GetBallPower(int id)
    {
        BallPowerData data;
        BallPowersDataById.TryGetValue(id, out data);
        return data;
    }

    public bool IsBallPowerEquipped(int id)
    {
        if (EquippedBallPowersDataById.ContainsKey(id))
        {
            return true;
        }

        return false;
    }

    public bool Equip(int id)
    {
        // An id that is already equipped returns false. The indexer below throws for an id missing
        // from the full table, and a power with no quantity is not equipped.
        if (!EquippedBallPowersDataById.ContainsKey(id))
        {
            BallPowerData data = BallPowersDataById[id];
            if (data.Quantity > 0)
            {
                EquippedBallPowersDataById.Add(id, BallPowersDataById[id]);
                data.IsEquipped = true;
                Save();
                return true;
            }
        }

        return false;
    }

    public void Unequip(int id)
    {
        if (EquippedBallPowersDataById.ContainsKey(id))
        {
            BallPowerData data = EquippedBallPowersDataById[id];
            data.IsEquipped = false;
            EquippedBallPowersDataById.Remove(id);
            Save();
        }
    }

    public void Save()
    {
        // For equipped ids 3 and 7 this builds "3,7," with a trailing comma.
        string buildKey = string.Empty;
        foreach (BallPowerData data in EquippedBallPowersDataById.Values)
        {
            if (data.IsEquipped)
            {
                buildKey += string.Empty + data.Id + ",";
            }
        }

        // Load reads this same key, so both strings must match exactly.
        PlayerPrefs.SetString("savedEquppedStringIDS", buildKey);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        string stringOfIds = PlayerPrefs.GetString("savedEquppedStringIDS");
        string[] ids = stringOfIds.Split(',');
        for (int i = 0; i < ids.Length; i++)
        {
            int tempId;
            // A failed parse, such as the empty entry after the trailing comma, leaves tempId at
            // 0, so it matters only if id 0 is configured.
            int.TryParse(ids[i], out tempId);
            if (BallPowersDataById.ContainsKey(tempId))
            {
                // Equip skips ids that are already equipped or have zero quantity, and it saves
                // again whenever it equips one.
                Equip(tempId);
            }
        }

    }

    public bool ConsumeBallPower(int id)
    {
        BallPowerData ballPowerData = BallPowersDataById[id];
        if (ballPowerData != null && ballPowerData.Quantity > 0)
        {
            // The perk request is sent before the local count drops by one.
            OnPerkRequest.Send(id);
            UpdateBallPowerQuantity(id, -1);
            return true;
        }

        return false;
    }

    public void UpdateBallPowerQuantity(int id, int quantity)
    {
        BallPowerData ballPowerData = BallPowersDataById[id];
        if (ballPowerData != null)
        {
            // The quantity may be negative; ConsumeBallPower passes -1.
            ballPowerData.Quantity += quantity;
        }

        // Reloading the saved ids re-equips any saved power that now has stock.
        Load();
    }
}
