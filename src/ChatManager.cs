using System;
using System.Collections.Generic;
using golf;
using UnityEngine;

// The quick chat: fixed messages sent to the other players of a match or of a challenge room,
// relayed by the server.
public class ChatManager : Manager<ChatManager>
{
    public enum ChatIDs
    {
        Hello,
        GoodGame,
        WellPlayed,
        Wow,
        Oops,
        Thanks,
        Rematch,
        LetsPlay,
        Hurry,
        Ready
    }

    public enum ChatCategories
    {
        OnlineGameReward,
        StrokePlayReward,
        chat_room,
        chat_host_room
    }

    public class ChatMessageInfo
    {
        public string userId;
        public uint indexId;
        public ChatIDs messageId;
        public ChatCategories messageCategory;
    }

    public event Action<ChatMessageInfo> OnGameChatMessageReceived;
    public event Action<ChatMessageInfo> OnRoomChatMessageReceived;

    private readonly CustomLogger logger = new CustomLogger("[Chat] ", Color.cyan);

    // The players' messages of the current match, the latest per player.
    public List<ChatMessageInfo> GameMessages { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        GameMessages = new List<ChatMessageInfo>();
    }

    public void OnMatchCreation()
    {
        GameMessages.Clear();
    }

    public void SendGameChat(ChatIDs messageId, ChatCategories messageCategory)
    {
        var player = GameManager.Instance.ThePlayer;
        Send(new chat_message
        {
            user_id = PlayerData.Instance.Id,
            index_id = player != null ? player.ID : 0u,
            message_id = (int)messageId,
            message_category = (int)messageCategory
        });
    }

    public void SendRoomChat(ChatIDs messageId, ChatCategories messageCategory)
    {
        var challenges = FriendsManager.Instance.Challenges;
        if (!challenges.HasRoom)
        {
            return;
        }

        var message = new chat_message
        {
            user_id = PlayerData.Instance.Id,
            room_pid = challenges.RoomId,
            message_id = (int)messageId,
            message_category = (int)messageCategory
        };
        Send(message);
        Receive(message);
    }

    private void Send(chat_message message)
    {
        var request = new req();
        request.type = req.type_enum.CHAT_MESSAGE;
        request.chat_message_data = message;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }

    public void Receive(chat_message message)
    {
        var info = new ChatMessageInfo
        {
            userId = message.user_id,
            indexId = message.index_id,
            messageId = (ChatIDs)message.message_id,
            messageCategory = (ChatCategories)message.message_category
        };

        if (!string.IsNullOrEmpty(message.room_pid))
        {
            var challenges = FriendsManager.Instance.Challenges;
            if (!challenges.HasRoom || challenges.RoomId != message.room_pid)
            {
                return;
            }

            challenges.AddChatMessage(info);
            if (OnRoomChatMessageReceived != null)
            {
                OnRoomChatMessageReceived(info);
            }
        }
        else
        {
            GameMessages.RemoveAll(m => m.userId == info.userId);
            GameMessages.Add(info);
            if (OnGameChatMessageReceived != null)
            {
                OnGameChatMessageReceived(info);
            }
        }
    }

    public void Log(string message, CustomLogger.MessageType messageType = CustomLogger.MessageType.Normal)
    {
        logger.Log(message, messageType);
    }
}
