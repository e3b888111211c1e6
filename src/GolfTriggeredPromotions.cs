using UnityEngine;

/// <summary>
/// Promotion events triggered by the configuration itself: when a new client version runs for the first
/// time, the promotions get CLIENT_VERSION_UPDATED and CLIENT_VERSION_UPDATED_&lt;version&gt;.
/// </summary>
public class GolfTriggeredPromotions : MonoBehaviour
{
    private const string LastVersionKey = "trg_promo_lst_vrs";

    public static GolfTriggeredPromotions Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void OnConfigDataParsed()
    {
        string version = Application.version;
        if (GolfPromotions.Instance == null || PlayerPrefs.GetString(LastVersionKey, string.Empty) == version)
        {
            return;
        }

        PlayerPrefs.SetString(LastVersionKey, version);
        PlayerPrefs.Save();
        GolfPromotions.Instance.DeferPromotionEventsToInitializationEnd();
        GolfPromotions.Instance.TriggerPromotionEvent(GolfPromoEventIds.EVENT_GENERIC_CLIENT_VERSION_UPDATED);
        GolfPromotions.Instance.TriggerPromotionEvent(GolfPromoEventIds.EVENT_SPECIFIC_CLIENT_VERSION_UPDATED.Replace("$", version));
    }
}
