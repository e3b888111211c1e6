// IChatPage.cs

public interface IChatPage
{
	/// <summary>
	/// Lets a chat page react to the panel closing and send chat messages.
	/// </summary>
	void OnChatPanelClosed();
	void SendChat(ChatManager.ChatIDs messageId, ChatManager.ChatCategories messageCategory);
	ChatManager.ChatCategories GetDefaultChatCategory();
}
