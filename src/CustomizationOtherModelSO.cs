using UnityEngine;

/// <summary>
/// The look of a customization item that is not a part of the ball: a hole effect, played by name
/// for its duration when the ball goes in.
/// </summary>
public class CustomizationOtherModelSO : ScriptableObject
{
    public Sprite EquipIcon;
    public string apparence;
    public float duration;
}
