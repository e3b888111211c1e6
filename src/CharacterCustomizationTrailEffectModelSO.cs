using UnityEngine;

public class CharacterCustomizationTrailEffectModelSO : ScriptableObject
{
    public LineTextureMode TextureMode = LineTextureMode.Stretch;
    public float Time = 0.5f;
    public float MinVerterxDistance = 0.1f;
    public float Width = 1f;
}
