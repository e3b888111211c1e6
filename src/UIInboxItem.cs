using UnityEngine;
using UnityEngine.UI;

// A row of the gifts inbox: who sent it and what; accepting collects a gift or answers a request.
public class UIInboxItem : MonoBehaviour
{
    public Text tfSender;
    public Text tfDescription;
    public Button btAccept;

    private UIGiftData data;

    public void Setup(UIGiftData giftData)
    {
        data = giftData;
        tfSender.text = CoreUserDetails.BuildDisplayName(giftData.giftData.SenderName);
        tfDescription.text = LocalizationManager.Instance.GetLocaleString(giftData.giftType == UIGiftData.GiftType.GIFT_TO_SEND ? "gift_inbox_request" : "gift_inbox_gift");
        btAccept.interactable = true;
    }

    public void Signal_OnAcceptRelease()
    {
        if (!btAccept.interactable)
        {
            return;
        }

        btAccept.interactable = false;
        GolfGifts.Instance.CollectGift(data.giftData);
    }
}
