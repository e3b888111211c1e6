using UnityEngine;

/// <summary>
/// The badge on the footer's friends button, shown to guests until they have seen the Facebook invite.
/// </summary>
public class UIFriendsBadge : MonoBehaviour
{
    public static string showed = "UIFriendsBadge.showed";

    [SerializeField] private GameObject badgeGo;

    public void Subscribe(UIFooter footer)
    {
        footer.ButtonClicked += OnFooterButtonClicked;
        Refresh();
    }

    void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        bool isGuest = LoginManager.Instance.PlayerLoginData.realm != golf.create_session.realm_enum.Facebook;
        badgeGo.SetActive(isGuest && PlayerPrefs.GetInt(showed, 0) == 0);
    }

    private void OnFooterButtonClicked(int buttonIndex)
    {
        if (buttonIndex == (int)FooterButtonIds.FRIENDS)
        {
            PlayerPrefs.SetInt(showed, 1);
        }
        Refresh();
    }
}
