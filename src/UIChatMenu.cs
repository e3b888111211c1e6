using UnityEngine;

// The chat button: opens the chat panel, and closes it when the page says so.
public class UIChatMenu : MonoBehaviour
{
    public UIChatPanel chatPanel;
    public GameObject openedIcon;

    public void Signal_OnChatRelease()
    {
        bool open = !chatPanel.gameObject.activeSelf;
        chatPanel.gameObject.SetActive(open);
        openedIcon.SetActive(open);
    }

    public void OnChatHideClick()
    {
        chatPanel.gameObject.SetActive(false);
        openedIcon.SetActive(false);
    }
}
