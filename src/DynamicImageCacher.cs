/*
 * Resolves string ids to sprites and textures by scanning two serialized lists in order, answering
 * synchronously before each call returns. Each asset kind has a listener form that reports the
 * matching identifier or the failed id, a callback form that passes a success flag plus the asset,
 * and a getter that returns the asset or null. No lookup changes any state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DynamicImageCacher : Manager<DynamicImageCacher>
{
    /// <summary>
    /// Each lookup calls exactly one method of its success/failure pair.
    /// </summary>
    public interface IListener
    {
        void OnSpriteLoaded(SpriteIdentifier spriteIdentifier);
        void OnSpriteLoadingFailed(string id);
        void OnTextureLoaded(TextureIdentifier textureIdentifier);
        void OnTextureLoadingFailed(string id);
    }

    [Serializable]
    public class SpriteIdentifier
    {
        public string id;

        public Sprite sprite;

        public SpriteIdentifier(string id, Sprite sprite)
        {
            this.id = id;
            this.sprite = sprite;
        }
    }

    [Serializable]
    public class TextureIdentifier
    {
        public string id;

        public Texture texture;

        public TextureIdentifier(string id, Texture texture)
        {
            this.id = id;
            this.texture = texture;
        }
    }

    [SerializeField]
    public List<SpriteIdentifier> allSprites;

    [SerializeField]
    public List<TextureIdentifier> allTextures;

    public void LoadSpriteWithID(IListener listener, string id)
    {
        // A null entry or an entry with a null id is skipped. The first match wins, so a duplicate
        // id later in the list is never reached. A null id argument never matches.
        for (int i = 0; i < allSprites.Count; i++)
        {
            if (allSprites[i] != null
                && allSprites[i].id != null
                && allSprites[i].id.Equals(id))
            {
                listener.OnSpriteLoaded(allSprites[i]);
                return;
            }
        }
        // Also reached when the list is empty.
        listener.OnSpriteLoadingFailed(id);
    }

    public void LoadSpriteWithID(string id, System.Action<bool, Sprite> callback)
    {
        for (int i = 0; i < allSprites.Count; i++)
        {
            if (allSprites[i] != null
                && allSprites[i].id != null
                && allSprites[i].id.Equals(id))
            {
                // A matched entry with a null sprite still reports true, so the caller receives
                // (true, null).
                callback(true, allSprites[i].sprite);
                return;
            }
        }
        callback(false, null);
    }

    public void LoadTextureWithID(IListener listener, string id)
    {
        for (int i = 0; i < allTextures.Count; i++)
        {
            if (allTextures[i] != null
                    && allTextures[i].id != null
                    && allTextures[i].id.Equals(id))
            {
                listener.OnTextureLoaded(allTextures[i]);
                return;
            }
        }
        listener.OnTextureLoadingFailed(id);
    }

    public void LoadTextureWithID(string id, System.Action<bool, Texture> callback)
    {
        for (int i = 0; i < allTextures.Count; i++)
        {
            if (allTextures[i] != null
                && allTextures[i].id != null
                && allTextures[i].id.Equals(id))
            {
                callback(true, allTextures[i].texture);
                return;
            }
        }
        callback(false, null);
    }

    public void StopAllRequests(IListener listener)
    {
    }

    public void StopRequest(IListener listener, string id)
    {
    }

    /// <summary>
    /// A missing id and a match whose sprite is null both return null, so the two cases look the
    /// same.
    /// </summary>
    public Sprite GetLoadedSprite(string id)
    {
        for (int i = 0; i < allSprites.Count; i++)
        {
            if (allSprites[i] != null && allSprites[i].id != null && allSprites[i].id.Equals(id))
            {
                return allSprites[i].sprite;
            }
        }
        return null;
    }

    public Texture GetLoadedTexture(string id)
    {
        for (int i = 0; i < allTextures.Count; i++)
        {
            // The texture lookups use the same scan as the sprite lookups.
            if (allTextures[i] != null && allTextures[i].id != null && allTextures[i].id.Equals(id))
            {
                return allTextures[i].texture;
            }
        }
        return null;
    }
}
