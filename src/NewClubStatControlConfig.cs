/*
 * Serializable per-stat settings: a key binding exposed only through IClubStatConfig, plus a power
 * threshold held between 0 and 1, and min/max pairs for half-angle, color speed and line width.
 */
using UnityEngine;

[System.Serializable]
public class NewClubStatControlConfig : IClubStatConfig
{
    [SerializeField]
    private KeyCode keyBinding = KeyCode.Alpha1;
    KeyCode IClubStatConfig.KeyBinding
    {
        get
        {
            return keyBinding;
        }
    }

    [Range(0f, 1f)]
    public float PowerThreshold = .79f;
    public float FixedMinHalfAngle = 3f;
    public float FixedMaxHalfAngle = 5f;
    public float MinColorSpeed = 2f;
    public float MaxColorSpeed = 4f;
    public float MinLineWidth = 0.1f;
    public float MaxLineWidth = 0.3f;
}
