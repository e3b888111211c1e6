using UnityEngine;

/// <summary>
/// The ball power used during the current match by this ball, and its effect object.
/// </summary>
public class BallPowerHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject activePowerFx;

    public void OnGameEnded()
    {
        activePowerFx.SetActive(false);
    }
}
