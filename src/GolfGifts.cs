using System.Collections.Generic;
using golf;
using UnityEngine;

// Gifts between friends: what the player may send or ask for today, the inbox, and the flows
// (send, request, collect) the server answers.
public class GolfGifts : MonoBehaviour
{
    public interface FlowEventsListener
    {
        void OnGiftFlowBegin(GiftsManager.Flow flow);
        void OnGiftFlowEnd(GiftsManager.Flow flow, bool success);
    }

    public interface UiRefreshRequestListener
    {
        void OnUiRefreshRequested();
    }

    public class Listeners<T>
    {
        public readonly List<T> Items = new List<T>();

        public void AddListener(T listener)
        {
            if (!Items.Contains(listener))
            {
                Items.Add(listener);
            }
        }

        public void RemoveListener(T listener)
        {
            Items.Remove(listener);
        }
    }

    public static GolfGifts Instance { get; private set; }

    public readonly Listeners<FlowEventsListener> FlowEvents = new Listeners<FlowEventsListener>();
    public readonly Listeners<UiRefreshRequestListener> UiRefreshRequestEvents = new Listeners<UiRefreshRequestListener>();

    private readonly List<GiftData> inbox = new List<GiftData>();
    private readonly HashSet<string> giftedToday = new HashSet<string>();
    private readonly HashSet<string> requestedToday = new HashSet<string>();
    private GiftsManager.Flow? currentFlow;

    private void Awake()
    {
        Instance = this;
    }

    public void OnSessionStateReceived(session_state data, bool hasAccountChanged)
    {
        if (hasAccountChanged)
        {
            requestedToday.Clear();
        }

        giftedToday.Clear();
        giftedToday.UnionWith(data.gifted_today);
        SetInbox(data.gifts);
    }

    public List<GiftData> GetAllReceivedGifts()
    {
        return inbox.FindAll(g => g.Type == gift.gift_type.GIFT);
    }

    public List<GiftData> GetAllFullfillableGiftRequests()
    {
        return inbox.FindAll(g => g.Type == gift.gift_type.REQUEST && CanSendGiftToUser(g.SenderId));
    }

    public List<GiftData> GetAllFullfillableGiftSuggestedRequests()
    {
        return inbox.FindAll(g => g.Type == gift.gift_type.SUGGESTED_REQUEST && CanSendGiftToUser(g.SenderId));
    }

    public bool CanSendGiftToUser(string userId)
    {
        return FriendsManager.Instance.IsFriend(userId) && !giftedToday.Contains(userId);
    }

    public bool CanSendGiftRequestToUser(string userId)
    {
        return FriendsManager.Instance.IsFriend(userId) && !requestedToday.Contains(userId);
    }

    public void SendGifts(List<string> userIds)
    {
        Send(GiftsManager.Flow.SendGifts, userIds.FindAll(CanSendGiftToUser), false);
    }

    public void RequestGifts(List<string> userIds)
    {
        Send(GiftsManager.Flow.RequestGifts, userIds.FindAll(CanSendGiftRequestToUser), true);
    }

    private void Send(GiftsManager.Flow flow, List<string> recipients, bool isRequest)
    {
        BeginFlow(flow);
        if (recipients.Count == 0)
        {
            EndFlow(false);
            return;
        }

        var request = new req();
        request.type = req.type_enum.SEND_GIFTS_REQUEST;
        request.send_gifts_data = new send_gifts { is_request = isRequest, recipients = recipients };
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }

    // Accepts a gift (its coins are credited) or answers a request (sends the friend a gift).
    public void CollectGift(GiftData giftData)
    {
        BeginFlow(GiftsManager.Flow.CollectGift);
        var request = new req();
        request.type = req.type_enum.COLLECT_GIFT_REQUEST;
        request.collect_gift_data = new collect_gift { gift_id = giftData.GiftId };
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }

    // The server's answer to a flow, or a push when a friend sent the player a gift or request.
    public void OnGiftsResult(send_gifts_result result)
    {
        if (result.success && currentFlow.HasValue)
        {
            (result.is_request ? requestedToday : giftedToday).UnionWith(result.recipients);
        }

        if (result.collected_soft_currency > 0)
        {
            PlayerData.Instance.CurrenciesData.AddSoftCurrency(result.collected_soft_currency);
            UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        }

        SetInbox(result.inbox);
        if (currentFlow.HasValue)
        {
            EndFlow(result.success);
        }
    }

    private void SetInbox(List<gift> gifts)
    {
        inbox.Clear();
        foreach (gift g in gifts)
        {
            inbox.Add(new GiftData(g));
        }

        foreach (UiRefreshRequestListener listener in UiRefreshRequestEvents.Items.ToArray())
        {
            listener.OnUiRefreshRequested();
        }
    }

    private void BeginFlow(GiftsManager.Flow flow)
    {
        currentFlow = flow;
        foreach (FlowEventsListener listener in FlowEvents.Items.ToArray())
        {
            listener.OnGiftFlowBegin(flow);
        }
    }

    private void EndFlow(bool success)
    {
        GiftsManager.Flow flow = currentFlow.Value;
        currentFlow = null;
        foreach (FlowEventsListener listener in FlowEvents.Items.ToArray())
        {
            listener.OnGiftFlowEnd(flow, success);
        }
    }
}
