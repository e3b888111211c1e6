using UnityEngine;

/// <summary>
/// The look of a box category (its name is the category).
/// </summary>
public class BoxData : ScriptableObject
{
    public Sprite icon;
}
