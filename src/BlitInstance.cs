/// <summary>
/// Serializable blit target entry: object name, material index, texture name and an optional rect
/// of its own.
/// </summary>
[System.Serializable]
public class BlitInstance
{
    // Fields
    public string GoName;
    public int DestMaterialIdx;
    public string DestMaterialTextureName;
    public bool UseSpecificDestRect;
    public UnityEngine.Rect InstanceSpecificBlitRect;
}
