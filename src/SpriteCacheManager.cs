using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Downloaded pictures by URL, kept per category: the temporary one forgets the oldest past its size,
// the permanent one keeps everything.
public class SpriteCacheManager : MonoBehaviour
{
    public const string TEMPORARY_CATEGORY = "temporary";
    public const string PERMANENT_CATEGORY = "permanent";

    private static SpriteCacheManager instance;

    private class Category
    {
        public int Size;
        public readonly Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();
        public readonly List<string> Order = new List<string>();
    }

    private readonly Dictionary<string, Category> categories = new Dictionary<string, Category>
    {
        { TEMPORARY_CATEGORY, new Category { Size = 50 } },
        { PERMANENT_CATEGORY, new Category { Size = int.MaxValue } }
    };

    private readonly Dictionary<string, List<Action<Sprite, string>>> pendingOk = new Dictionary<string, List<Action<Sprite, string>>>();
    private readonly Dictionary<string, List<Action<string>>> pendingFail = new Dictionary<string, List<Action<string>>>();

    public static SpriteCacheManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SpriteCacheManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SpriteCacheManager>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public int GetCacheSize(string category)
    {
        return categories[category].Size;
    }

    public void SetCacheSize(string category, int size)
    {
        Category cache = categories[category];
        cache.Size = size;
        Trim(cache);
    }

    public Sprite GetSpriteFromCache(string url, string category, Action<Sprite, string> onReceived, Action<string> onFailed)
    {
        Sprite sprite = Find(url);
        if (sprite != null)
        {
            return sprite;
        }

        bool alreadyRequested = pendingOk.ContainsKey(url);
        if (!alreadyRequested)
        {
            pendingOk[url] = new List<Action<Sprite, string>>();
            pendingFail[url] = new List<Action<string>>();
        }

        pendingOk[url].Add(onReceived);
        pendingFail[url].Add(onFailed);
        if (!alreadyRequested)
        {
            StartCoroutine(Download(url, category));
        }

        return null;
    }

    private Sprite Find(string url)
    {
        foreach (Category cache in categories.Values)
        {
            Sprite sprite;
            if (cache.Sprites.TryGetValue(url, out sprite))
            {
                return sprite;
            }
        }

        return null;
    }

    private IEnumerator Download(string url, string category)
    {
        WWW www = new WWW(url);
        yield return www;

        List<Action<Sprite, string>> okCallbacks = pendingOk[url];
        List<Action<string>> failCallbacks = pendingFail[url];
        pendingOk.Remove(url);
        pendingFail.Remove(url);

        if (!string.IsNullOrEmpty(www.error) || www.bytes.Length == 0)
        {
            foreach (Action<string> fail in failCallbacks)
            {
                if (fail != null)
                {
                    fail(url);
                }
            }

            yield break;
        }

        Texture2D texture = www.texture;
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        Category cache = categories[category];
        cache.Sprites[url] = sprite;
        cache.Order.Add(url);
        Trim(cache);

        foreach (Action<Sprite, string> ok in okCallbacks)
        {
            if (ok != null)
            {
                ok(sprite, url);
            }
        }
    }

    private static void Trim(Category cache)
    {
        while (cache.Order.Count > cache.Size)
        {
            cache.Sprites.Remove(cache.Order[0]);
            cache.Order.RemoveAt(0);
        }
    }
}
