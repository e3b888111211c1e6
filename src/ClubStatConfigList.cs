using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding one control configuration per club stat
/// </summary>
public class ClubStatConfigList<T> : ScriptableObject where T : IClubStatConfig
{
    public List<T> Configs = new List<T>();
}
