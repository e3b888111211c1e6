using System.Collections;
using golf;
using TorroLor.MUGOlf;
using UnityEngine;

// Starts the connection to the game server with the player's login data, and keeps the login state.
public class LoginManager : MonoBehaviour
{
    public enum State
    {
        WaitingLogin,
        Disconnected,
        Connecting,
        SessionStarted
    }

    public static LoginManager Instance;

    public LoginData PlayerLoginData { get; private set; }

    public bool DoFbLoginAtNextSessionState { get; set; }

    private State state = State.WaitingLogin;

    private void Awake()
    {
        Instance = this;
        PlayerLoginData = new LoginData();
        PlayerLoginData.realm = LoginDataPersistence.GetSavedRealm();
    }

    private IEnumerator Start()
    {
        while (!Preloader.PreloadEndOperation)
        {
            yield return null;
        }

        if (PlayerLoginData.realm == create_session.realm_enum.Facebook && !string.IsNullOrEmpty(LoginDataPersistence.GetSavedToken(create_session.realm_enum.Facebook)))
        {
            Login(create_session.realm_enum.Facebook);
        }
        else
        {
            LoginAsGuest();
        }
    }

    public State GetState()
    {
        return state;
    }

    public void SetState(State newState)
    {
        Debug.Log("LoginManager: " + state + " -> " + newState);
        state = newState;
    }

    public void LoginAsGuest()
    {
        Login(create_session.realm_enum.Guest);
    }

    private void Login(create_session.realm_enum realm)
    {
        PlayerLoginData.realm = realm;
        PlayerLoginData.authentication_token = LoginDataPersistence.GetSavedToken(realm);
        PlayerLoginData.alternate_token = LoginDataPersistence.GetAlternateToken();
        Debug.Log("LoginManager: login as " + realm + (string.IsNullOrEmpty(PlayerLoginData.authentication_token) ? " (new account)" : " (saved token)"));
        GolfNetworkManager.Instance.TryToLoginToServer(true);
    }

    public void UpdateToken(string token)
    {
        PlayerLoginData.authentication_token = token;
        LoginDataPersistence.SaveToken(PlayerLoginData.realm, token);
    }

    public void OnHostChanged()
    {
        LoginDataPersistence.Clear();
        PlayerLoginData.authentication_token = string.Empty;
        PlayerLoginData.alternate_token = string.Empty;
        PlayerLoginData.realm = create_session.realm_enum.Guest;
    }

    // Signs in to Facebook; a guest with a session is upgraded to the Facebook account (keeping its
    // progress), a guest still connecting is upgraded when its session arrives.
    public void LoginWithFacebook()
    {
        GolfFacebook.Instance.Login(success =>
        {
            if (!success)
            {
                UIManager.Instance.Hide<UIWaitConnectPopup>();
                return;
            }

            if (PlayerLoginData.realm != create_session.realm_enum.Guest)
            {
                LoginDataPersistence.SaveToken(create_session.realm_enum.Facebook, GolfFacebook.Instance.AccessToken);
                Login(create_session.realm_enum.Facebook);
            }
            else if (state == State.SessionStarted)
            {
                UpgradeGuestToFacebookAndLogin();
            }
            else
            {
                DoFbLoginAtNextSessionState = true;
            }
        });
    }

    public void UpgradeGuestToFacebookAndLogin()
    {
        DoFbLoginAtNextSessionState = false;
        string token = GolfFacebook.Instance.AccessToken;
        OnUpgradeGuest.Send(token, success =>
        {
            if (!success)
            {
                UIManager.Instance.Hide<UIWaitConnectPopup>();
                return;
            }

            PlayerLoginData.realm = create_session.realm_enum.Facebook;
            UpdateToken(token);
            GolfNetworkManager.Instance.Disconnect();
        });
    }
}
