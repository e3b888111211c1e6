using System;
using System.Collections.Generic;
using FacebookStandIn;
using UnityEngine;

// The game's Facebook facade: sign-in with its token, permissions, friend invites.
public class GolfFacebook : MonoBehaviour
{
    private static readonly string[] LoginPermissions = { "public_profile", "user_friends" };

    private readonly HashSet<string> grantedPermissions = new HashSet<string>();

    public static GolfFacebook Instance { get; private set; }

    public bool IsLoggedIn { get { return FacebookSdk.IsLoggedIn; } }
    public string AccessToken { get { return FacebookSdk.AccessToken; } }
    public bool IsAskingForPendingApprequests { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    // The SDK keeps the sign-in between starts: a player who signed in before is signed in again.
    private void Start()
    {
        if (!string.IsNullOrEmpty(LoginDataPersistence.GetSavedToken(golf.create_session.realm_enum.Facebook)))
        {
            Login(success => { });
        }
    }

    public void Login(Action<bool> callback)
    {
        FacebookSdk.LogIn(LoginPermissions, (success, token) =>
        {
            RefreshPermissionsStatus();
            callback(success && !string.IsNullOrEmpty(token));
        });
    }

    public void RefreshPermissionsStatus()
    {
        grantedPermissions.Clear();
        grantedPermissions.UnionWith(FacebookSdk.GrantedPermissions());
    }

    public bool CheckPermission(string permission)
    {
        return IsLoggedIn && grantedPermissions.Contains(permission);
    }

    public void RequestPermission(Action onGranted, string permission)
    {
        FacebookSdk.RequestPermission(permission, granted =>
        {
            RefreshPermissionsStatus();
            if (granted)
            {
                if (permission == "user_friends")
                {
                    OnGetFriends.Send();
                }

                onGranted();
            }
        });
    }

    public void InviteFriends()
    {
        IsAskingForPendingApprequests = true;
        FacebookSdk.AppRequest(LocalizationManager.Instance.GetLocaleString("facebook_invite_message"), sent =>
        {
            IsAskingForPendingApprequests = false;
            Debug.Log("[Facebook] invite " + (sent ? "sent" : "not sent"));
        });
    }
}
