using System.Collections.Generic;
using UnityEngine;

// The gifts inbox: received gifts, then friends' requests the player can answer; rebuilt when the inbox changes.
public class UIInboxList : MonoBehaviour, GolfGifts.UiRefreshRequestListener
{
    public UIInboxItem itemPrefab;
    public Transform content;
    public GameObject emptyInbox;

    private readonly List<UIInboxItem> items = new List<UIInboxItem>();

    // The row template sits in the list, hidden; rows are copies of it.
    private void Awake()
    {
        itemPrefab.gameObject.SetActive(false);
    }

    public List<UIInboxItem> Items { get { return items; } }

    private void OnEnable()
    {
        GolfGifts.Instance.UiRefreshRequestEvents.AddListener(this);
    }

    private void OnDisable()
    {
        GolfGifts.Instance.UiRefreshRequestEvents.RemoveListener(this);
    }

    void GolfGifts.UiRefreshRequestListener.OnUiRefreshRequested()
    {
        Fill();
    }

    public void Fill()
    {
        foreach (UIInboxItem item in items)
        {
            Destroy(item.gameObject);
        }

        items.Clear();
        Add(GolfGifts.Instance.GetAllReceivedGifts(), UIGiftData.GiftType.GIFT_TO_ACCEPT);
        Add(GolfGifts.Instance.GetAllFullfillableGiftRequests(), UIGiftData.GiftType.GIFT_TO_SEND);
        Add(GolfGifts.Instance.GetAllFullfillableGiftSuggestedRequests(), UIGiftData.GiftType.GIFT_TO_SEND);
        emptyInbox.SetActive(items.Count == 0);
    }

    private void Add(List<GiftData> gifts, UIGiftData.GiftType type)
    {
        foreach (GiftData gift in gifts)
        {
            UIInboxItem item = Instantiate(itemPrefab, content);
            item.gameObject.SetActive(true);
            item.Setup(new UIGiftData { giftData = gift, giftType = type });
            items.Add(item);
        }
    }
}
