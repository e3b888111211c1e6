using UnityEngine;

/// <summary>
/// Draws a texture into a render texture, optionally into a part of it (destRect) from a part of
/// the source (srcRect), with a material, keeping or clearing what was there.
/// </summary>
public static class TextureBlitter
{
    public static void Blit(RenderTexture target, Texture2D source, Rect? destRect, Rect? srcRect, Material material, bool discardPrevious)
    {
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = target;
        if (discardPrevious)
        {
            GL.Clear(true, true, Color.clear);
        }
        Rect src = srcRect ?? new Rect(0f, 0f, 1f, 1f);
        Rect dest = destRect ?? new Rect(0f, 0f, target.width, target.height);
        GL.PushMatrix();
        GL.LoadPixelMatrix(0f, target.width, target.height, 0f);
        Graphics.DrawTexture(dest, source, src, 0, 0, 0, 0, material);
        GL.PopMatrix();
        RenderTexture.active = previous;
    }
}
