using UnityEngine;

/// <summary>
/// Keeps the game clock at normal speed while a match runs: a changed time scale is put back unless
/// the game allows changing it.
/// </summary>
public class AntiTimeCheatService : MonoBehaviour
{
    public static bool CanChangeTimeScale = false;

    private void Update()
    {
        if (!CanChangeTimeScale && Time.timeScale != 1f)
        {
            Time.timeScale = 1f;
        }
    }
}
