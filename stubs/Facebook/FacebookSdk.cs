// Stand-in for the Facebook SDK (sign-in, permissions, app invites). No Facebook service is
// reached: signing in names a user (GOLF_FB_USER, default "Player") and gives the token
// "fb:<user>"; permissions are granted unless GOLF_FB_PERMISSIONS=refuse (or Grant set false).
using System;
using System.Collections.Generic;

namespace FacebookStandIn
{
    public static class FacebookSdk
    {
        public static string UserName = Environment.GetEnvironmentVariable("GOLF_FB_USER") ?? "Player";
        public static bool Grant = Environment.GetEnvironmentVariable("GOLF_FB_PERMISSIONS") != "refuse";

        private static readonly HashSet<string> granted = new HashSet<string>();

        public static bool IsLoggedIn { get; private set; }
        public static string AccessToken { get; private set; }
        public static int InvitesSent { get; private set; }

        public static void LogIn(IEnumerable<string> permissions, Action<bool, string> callback)
        {
            IsLoggedIn = true;
            AccessToken = "fb:" + UserName;
            foreach (string permission in permissions)
            {
                if (Grant || permission == "public_profile")
                {
                    granted.Add(permission);
                }
            }

            callback(true, AccessToken);
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            AccessToken = null;
            granted.Clear();
        }

        public static List<string> GrantedPermissions()
        {
            return new List<string>(granted);
        }

        public static void RequestPermission(string permission, Action<bool> callback)
        {
            if (IsLoggedIn && Grant)
            {
                granted.Add(permission);
            }

            callback(granted.Contains(permission));
        }

        public static void AppRequest(string message, Action<bool> callback)
        {
            if (IsLoggedIn)
            {
                InvitesSent++;
            }

            callback(IsLoggedIn);
        }
    }
}
