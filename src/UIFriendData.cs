// A friend shown in the gift popup's list (empty when a row has only one friend).
public struct UIFriendData
{
    public FriendData friendData;
}
