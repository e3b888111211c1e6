using System;
using System.IO;
using UnityEngine;

// Where users' avatar pictures are fetched from. The picture host is a setting (general config
// "avatarsUrl"); by default it is the avatars folder the game ships: a picture per user id
// ("<id>_<size>.png") when there is one, "default.png" otherwise.
public static class UserAvatar
{
    public enum SizeTier
    {
        Small,
        Default,
        Large
    }

    private static Sprite defaultSprite;

    public static string BaseUrl
    {
        get
        {
            string configured = ConfigurationManager.Instance != null && ConfigurationManager.Instance.GeneralConfigs != null
                ? ConfigurationManager.Instance.GeneralConfigs.GetStringValue("avatarsUrl", string.Empty)
                : string.Empty;
            return !string.IsNullOrEmpty(configured) ? configured : new Uri(Path.Combine(Resources.Folder, "avatars") + "/").AbsoluteUri;
        }
    }

    public static Sprite DefaultSprite
    {
        get
        {
            if (defaultSprite == null)
            {
                defaultSprite = Resources.Load<Sprite>("avatars/default");
            }

            return defaultSprite;
        }
    }

    public static string GetAvatarUrl(string userId, SizeTier size)
    {
        return BaseUrl + userId + "_" + size.ToString().ToLowerInvariant() + ".png";
    }

    public static string GetDefaultAvatarUrl()
    {
        return BaseUrl + "default.png";
    }

    // The cached avatar, or the default one while it is fetched (ok/fail are called when it arrives).
    public static Sprite GetOrRequestUserAvatar(string userId, Action<Sprite, string> onReceived, Action<string> onFailed, out string url, SizeTier size)
    {
        url = GetAvatarUrl(userId, size);
        Sprite cached = SpriteCacheManager.Instance.GetSpriteFromCache(url, SpriteCacheManager.TEMPORARY_CATEGORY, onReceived, onFailed);
        return cached != null ? cached : DefaultSprite;
    }
}
