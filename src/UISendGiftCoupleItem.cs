using UnityEngine;

// A row of the gift popup's list: two friends side by side (the second hidden for an odd count).
public class UISendGiftCoupleItem : MonoBehaviour
{
    public GameObject FriendInviteItemParent1;
    public GameObject FriendInviteItemParent2;
    public UIFriendInviteItem FriendInviteItem1;
    public UIFriendInviteItem FriendInviteItem2;
}
