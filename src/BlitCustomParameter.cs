/// <summary>
/// Serializable named parameter whose ParameterType enum lists the same four kinds as its color,
/// float, int and texture value fields.
/// </summary>
[System.Serializable]
public class BlitCustomParameter
{
    // Fields
    public string Name;
    public BlitCustomParameter.ParameterType Type;
    public UnityEngine.Color MyColor;
    public float MyFloat;
    public int MyInt;
    public UnityEngine.Texture MyTexture;

    // Nested Types
    public enum ParameterType
    {
        Color = 0,
        Float = 1,
        Int = 2,
        Texture = 3
    }
}
