using System.Collections.Generic;
using UnityEngine;

// The friends page's list: online friends first, then by when they were last seen online.
public class UIFriendsList : MonoBehaviour
{
    public UIFriendItem itemPrefab;
    public Transform content;

    private readonly List<UIFriendItem> items = new List<UIFriendItem>();

    // The row template sits in the list, hidden; rows are copies of it.
    private void Awake()
    {
        itemPrefab.gameObject.SetActive(false);
    }

    public List<UIFriendItem> Items { get { return items; } }

    public void Fill()
    {
        foreach (UIFriendItem item in items)
        {
            Destroy(item.gameObject);
        }

        items.Clear();
        List<FriendData> friends = new List<FriendData>(FriendsManager.Instance.AllFriends);
        friends.Sort((a, b) => a.StatusDetails.IsOnline != b.StatusDetails.IsOnline
            ? b.StatusDetails.IsOnline.CompareTo(a.StatusDetails.IsOnline)
            : FriendsManager.Instance.GetSortingIndex(b).CompareTo(FriendsManager.Instance.GetSortingIndex(a)));

        foreach (FriendData friend in friends)
        {
            UIFriendItem item = Instantiate(itemPrefab, content);
            item.gameObject.SetActive(true);
            item.Setup(friend);
            items.Add(item);
        }
    }
}
