using System.Collections.Generic;
using golf;

public class OnFriendsPresence : BaseCallbackHandler
{
    public OnFriendsPresence()
    {
        RegisterEvent(req.type_enum.FRIEND_ONLINE, ReceiveFriendOnline);
        RegisterEvent(req.type_enum.RECENTLY_ONLINE_FRIENDS, ReceiveRecentlyOnline);
    }

    private void ReceiveFriendOnline(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.friend_online_data;
        FriendsManager.Instance.OnFriendOnlineReceived(data.user_id, data.display_name);
    }

    private void ReceiveRecentlyOnline(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var friends = e.response.recently_online_friends_data.friends;
        var details = new List<CoreUserDetails>();
        for (int i = 0; i < friends.Count; i++)
        {
            details.Add(new CoreUserDetails(friends[i].user_id, friends[i].display_name));
        }

        FriendsManager.Instance.OnRecentlyOnlineFriendsReceived(details);
    }
}
