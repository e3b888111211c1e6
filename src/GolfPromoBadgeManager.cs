using System.Collections.Generic;

/// <summary>
/// The badge the footer shows for active promotions: full "new deal" bubble when a promo is activated, a mini badge
/// until the player enters the shop, then the icon alone.
/// </summary>
public class GolfPromoBadgeManager
{
    public enum State
    {
        Inactive,
        FullBadge,
        NoBadge,
        MiniBadge
    }

    private static GolfPromoBadgeManager instance;

    public static GolfPromoBadgeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GolfPromoBadgeManager();
            }
            return instance;
        }
    }

    private readonly List<IPromoBadgeListener> listeners = new List<IPromoBadgeListener>();

    public State state { get; private set; }
    public bool enteredInShop { get; private set; }

    public int NumActivePromotions
    {
        get
        {
            int count = GolfPromotions.Instance != null ? GolfPromotions.Instance.GetAllCommonPromos().Count : 0;
            if (GolfPom.Instance != null && GolfPom.Instance.ExistsActivePromo)
            {
                count++;
            }
            return count;
        }
    }

    public void RegisterBadge(IPromoBadgeListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void OnSessionState()
    {
        if (NumActivePromotions <= 0)
        {
            state = State.Inactive;
        }
        else if (state == State.Inactive)
        {
            state = State.MiniBadge;
        }
        RefreshBadges();
    }

    public void OnPromoActivation(string promoId)
    {
        enteredInShop = false;
        state = State.FullBadge;
        RefreshBadges();
    }

    public void OnShopEntered()
    {
        enteredInShop = true;
        if (state == State.FullBadge)
        {
            state = State.MiniBadge;
        }
        RefreshBadges();
    }

    private void RefreshBadges()
    {
        listeners.RemoveAll(l => l == null || (l is UnityEngine.Object && (UnityEngine.Object)l == null));
        for (int i = 0; i < listeners.Count; i++)
        {
            listeners[i].OnRefreshBadgeState();
        }
    }
}
