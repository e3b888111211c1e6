using System;
using UnityEngine;

/// <summary>
/// Writes a text into a render texture, one glyph of a fixed-grid font atlas at a time.
/// </summary>
public class TextToTexture : MonoBehaviour
{
    [Serializable]
    public class TextRenderPosition
    {
        public Vector2 Start = new Vector2(0.5f, 0.5f);
        public float CharWidth = 0.1f;
        public float CharHeight = 0.1f;
        public bool Centered = true;
    }

    [Serializable]
    public class TextRenderDefinition
    {
        public Texture2D FontAtlas;
        public Material BlitMaterial;
        public string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        public int Columns = 8;
        public int Rows = 5;
    }

    public class Request
    {
        public RenderTexture renderTexture;
        public string text;
        public TextRenderPosition textPosition;
        public TextRenderDefinition textDefinition;
    }

    public void RenderText(Request request)
    {
        TextRenderPosition position = request.textPosition;
        TextRenderDefinition definition = request.textDefinition;
        float x = position.Start.x - (position.Centered ? request.text.Length * position.CharWidth * 0.5f : 0f);
        float glyphWidth = 1f / definition.Columns;
        float glyphHeight = 1f / definition.Rows;
        for (int i = 0; i < request.text.Length; i++, x += position.CharWidth)
        {
            int glyph = definition.Characters.IndexOf(request.text[i]);
            if (glyph < 0)
            {
                continue;
            }
            Vector4 source = new Vector4((glyph % definition.Columns) * glyphWidth, 1f - (glyph / definition.Columns + 1) * glyphHeight, glyphWidth, glyphHeight);
            definition.BlitMaterial.SetVector("_SrcRect", source);
            definition.BlitMaterial.SetVector("_DstRect", new Vector4(x, position.Start.y - position.CharHeight * 0.5f, position.CharWidth, position.CharHeight));
            Graphics.Blit(definition.FontAtlas, request.renderTexture, definition.BlitMaterial);
        }
    }
}
