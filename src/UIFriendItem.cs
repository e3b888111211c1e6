using System.Collections.Generic;
using TorroLor.MUGOlf;
using UnityEngine;
using UnityEngine.UI;

// A friend's row on the friends page: name, level, online mark; challenge, gift and profile buttons.
public class UIFriendItem : MonoBehaviour
{
    public Text tfName;
    public Text tfLevel;
    public GameObject onlineMark;
    public Button btChallenge;
    public Button btGift;

    private FriendData friend;

    public string UserId { get { return friend.CoreDetails.Id; } }

    public void Setup(FriendData data)
    {
        friend = data;
        tfName.text = data.CoreDetails.DisplayName;
        tfLevel.text = data.Level.ToString();
        onlineMark.SetActive(data.StatusDetails.IsOnline);
        btChallenge.interactable = data.StatusDetails.IsChallengable && FriendsManager.Instance.Challenges.CanInteractWithFriend(UserId);
        btGift.interactable = GolfGifts.Instance.CanSendGiftToUser(UserId);
    }

    public void Signal_OnChallengeRelease()
    {
        if (!btChallenge.interactable)
        {
            return;
        }

        FriendsManager.Instance.Challenges.Challenge(UserId);
        UIManager.Instance.Show<UIRoomPage>();
    }

    public void Signal_OnGiftRelease()
    {
        if (!btGift.interactable)
        {
            return;
        }

        btGift.interactable = false;
        GolfGifts.Instance.SendGifts(new List<string> { UserId });
    }

    public void Signal_OnProfileRelease()
    {
        UIManager.Instance.Show<UIUserProfilePopup>();
        OnGetUserInfo.SendUserInfoRequest(UserId, UIManager.Instance.Get<UIUserProfilePopup>().FillEnhanched);
    }
}
