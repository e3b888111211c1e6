// IClubStatConfig.cs
using UnityEngine;

/// <summary>
/// Exposes the keyboard key bound to a club stat, read-only.
/// </summary>
public interface IClubStatConfig
{
    KeyCode KeyBinding{get;}
}
