using UnityEngine;

/// <summary>
/// The cup of a hole: a ball that enters it has reached the hole.
/// </summary>
public class HoleTrigger : MonoBehaviour
{
    private Hole hole;

    private void Awake()
    {
        hole = GetComponentInParent<Hole>();
    }

    private void OnTriggerEnter(Collider other)
    {
        GolfPlayer player = other.GetComponentInParent<GolfPlayer>();
        if (player != null && !player.IsInHole)
        {
            player.OnReachHole(hole);
        }
    }
}
