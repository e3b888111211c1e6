// The friends push notification the app was started from ("friends_updates"). Its message id
// names what it was about: "gift:<sender>", "online:<sender>" or "challenge:<room>:<host>".
public static class FriendsRemoteNotifications
{
    public enum Type
    {
        FriendsGift,
        Challenge,
        FriendOnline
    }

    public static bool DidReceiveNotification { get; private set; }
    public static Type ReceivedType { get; private set; }
    public static string SenderUserId { get; private set; }
    public static RoomInviteData ChallengeData { get; private set; }

    public static void Analyze()
    {
        InvalidateData();
        if (PluginsUtils.GetStartNotificationType() != "friends_updates")
        {
            return;
        }

        string messageId = PluginsUtils.GetStartNotificationMessageId();
        if (string.IsNullOrEmpty(messageId))
        {
            return;
        }

        string[] parts = messageId.Split(':');
        if (parts.Length < 2)
        {
            return;
        }

        switch (parts[0])
        {
            case "gift":
                ReceivedType = Type.FriendsGift;
                break;
            case "online":
                ReceivedType = Type.FriendOnline;
                break;
            case "challenge":
                if (parts.Length < 3)
                {
                    return;
                }

                ReceivedType = Type.Challenge;
                ChallengeData = new RoomInviteData(parts[1], parts[2], parts[2]);
                break;
            default:
                return;
        }

        SenderUserId = parts[parts.Length - 1];
        DidReceiveNotification = true;
    }

    public static void InvalidateData()
    {
        DidReceiveNotification = false;
        SenderUserId = string.Empty;
        ChallengeData = null;
    }
}
