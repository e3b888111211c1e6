using UnityEngine;
using CyveNix;

/// <summary>
/// Keeps a promo system's state in PlayerPrefs.
/// </summary>
public class GolfPromoPersistenceDelegate : PromoPersistenceDelegate
{
    private string key;

    public GolfPromoPersistenceDelegate(string promoSystemId)
    {
        key = "promo_state_" + promoSystemId;
    }

    public override void SaveData(string data)
    {
        PlayerPrefs.SetString(key, data);
        PlayerPrefs.Save();
    }

    public override string LoadData()
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public override void Reset()
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
    }
}
