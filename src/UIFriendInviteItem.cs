using UnityEngine;
using UnityEngine.UI;

// One friend in the gift popup's list: avatar, name and the selection check.
public class UIFriendInviteItem : MonoBehaviour
{
    public UIFriendData uiFriendData;

    public Text tfName;
    public Image userImage;
    public GameObject checkOn;

    private string avatarUrl;
    private bool isChecked;

    public void Setup(UIFriendData data, bool value)
    {
        uiFriendData = data;
        CoreUserDetails details = data.friendData.CoreDetails;
        tfName.text = details.DisplayName;

        avatarUrl = details.IsGuest() ? UserAvatar.GetDefaultAvatarUrl() : UserAvatar.GetAvatarUrl(details.Id, UserAvatar.SizeTier.Small);
        Sprite cached = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, SpriteCacheManager.TEMPORARY_CATEGORY, OnAvatarReceived, null);
        userImage.sprite = cached != null ? cached : UserAvatar.DefaultSprite;

        SetCheckActive(value);
    }

    private void OnAvatarReceived(Sprite sprite, string url)
    {
        if (url == avatarUrl)
        {
            userImage.sprite = sprite;
        }
    }

    public void SetCheckActive(bool value)
    {
        isChecked = value;
        checkOn.SetActive(value);
    }

    public void Signal_OnCheckRelease()
    {
        SetCheckActive(!isChecked);
        GetComponentInParent<UIGiftPopup>().OnFriendCheckChanged(uiFriendData, isChecked);
    }
}
