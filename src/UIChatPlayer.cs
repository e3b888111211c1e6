using UnityEngine;
using UnityEngine.UI;

// A player's chat bubble: shows the last message received from that player for a few seconds.
public class UIChatPlayer : MonoBehaviour
{
    public GameObject bubble;
    public Text tfMessage;
    public Animation bubbleAnim;
    public float showSeconds = 3f;

    private float hideAt = -1f;

    public static string GetMessageText(ChatManager.ChatIDs chatID)
    {
        return LocalizationManager.Instance.GetLocaleString("chat_" + chatID.ToString().ToLowerInvariant());
    }

    public void ReceivedChatMessage(ChatManager.ChatIDs chatID, bool animate)
    {
        tfMessage.text = GetMessageText(chatID);
        bubble.SetActive(true);
        if (animate)
        {
            bubbleAnim.Play();
        }

        hideAt = Time.time + showSeconds;
    }

    public void ClearChat()
    {
        bubble.SetActive(false);
        hideAt = -1f;
    }

    private void Update()
    {
        if (hideAt >= 0f && Time.time >= hideAt)
        {
            ClearChat();
        }
    }
}
