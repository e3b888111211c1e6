/// <summary>
/// Serializable settings for one blit: its instance targets, material and source texture, tint
/// colors, optional source and destination rects, custom parameters, priority and render texture
/// grouping values, plus optional text rendering.
/// </summary>
[System.Serializable]
public class BlitRule
{
    // Fields
    public System.Collections.Generic.List<BlitInstance> BlitInstances;
    public UnityEngine.Material BlitMaterial;
    public UnityEngine.Texture2D BlitTexture;
    /// <summary>
    /// Tint and Specular start white rather than the struct default of transparent black.
    /// </summary>
    public UnityEngine.Color Tint = UnityEngine.Color.white;
    public UnityEngine.Color Specular = UnityEngine.Color.white;
    public bool CustomRects;
    public UnityEngine.Rect DestRect;
    public UnityEngine.Rect SourceRect;
    public System.Collections.Generic.List<BlitCustomParameter> CustomParameters;
    public int BlitPriority;
    public int RenderTextureMinSquare;
    public int RenderTextureGeneratorGroupId;
    public bool WriteText;
    public int WriteInstanceRef;
    public TextToTexture.TextRenderPosition TextPosition;
    public TextToTexture.TextRenderDefinition TextDefinition;
    public int TabIdInInspector;
}
