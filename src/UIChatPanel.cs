using UnityEngine;
using UnityEngine.UI;

// The list of quick chat messages; picking one sends it through the page that opened the panel.
public class UIChatPanel : MonoBehaviour
{
    public Text[] tfMessages;

    private IChatPage page;

    public void Init(IChatPage chatPage)
    {
        page = chatPage;
        for (int i = 0; i < tfMessages.Length; i++)
        {
            tfMessages[i].text = UIChatPlayer.GetMessageText((ChatManager.ChatIDs)i);
        }

        gameObject.SetActive(false);
    }

    public void Signal_OnMessageRelease(int messageIndex)
    {
        page.SendChat((ChatManager.ChatIDs)messageIndex, page.GetDefaultChatCategory());
        page.OnChatPanelClosed();
    }

    public void Signal_OnCloseRelease()
    {
        page.OnChatPanelClosed();
    }
}
