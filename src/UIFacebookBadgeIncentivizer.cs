using UnityEngine;

/// <summary>
/// The Facebook-login badge on the footer's friends button: shown to guests once per session until tapped.
/// </summary>
public class UIFacebookBadgeIncentivizer : MonoBehaviour
{
    private const string LastSessionKey = "LastSessionWhenBadgeWasShowed";
    private const string SessionCounterKey = "GuestSessionCounter";

    [SerializeField] private GameObject badgeGo;

    void OnEnable()
    {
        bool isGuest = LoginManager.Instance.PlayerLoginData.realm != golf.create_session.realm_enum.Facebook;
        badgeGo.SetActive(isGuest && PlayerPrefs.GetInt(SessionCounterKey, 0) > PlayerPrefs.GetInt(LastSessionKey, 0));
    }

    public void HideBadge()
    {
        badgeGo.SetActive(false);
        PlayerPrefs.SetInt(LastSessionKey, PlayerPrefs.GetInt(SessionCounterKey, 0));
    }
}
