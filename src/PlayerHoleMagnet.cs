using UnityEngine;

/// <summary>
/// Pulls the ball into the cup once it rolls inside the hole's magnet area slowly enough.
/// </summary>
public class PlayerHoleMagnet : MonoBehaviour
{
    [SerializeField]
    private float maxSpeedToMagnetize = 4f;
    [SerializeField]
    private float pullAcceleration = 8f;

    private GolfPlayer player;
    private Rigidbody ballRigidbody;
    private Transform magnetCenter;

    private void Awake()
    {
        player = GetComponentInParent<GolfPlayer>();
        ballRigidbody = GetComponent<Rigidbody>();
    }

    private void OnTriggerStay(Collider other)
    {
        if (!enabled || GameUtils.GetTag(other) != "HoleMagnet" || player.IsInHole)
        {
            return;
        }
        if (magnetCenter == null && ballRigidbody.velocity.magnitude > maxSpeedToMagnetize)
        {
            return;
        }
        magnetCenter = other.transform;
        player.SetIsMagnetized(true);
        Vector3 toCenter = magnetCenter.position - ballRigidbody.position;
        ballRigidbody.AddForce(toCenter.normalized * pullAcceleration, ForceMode.Acceleration);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform == magnetCenter)
        {
            ResetMagnet();
        }
    }

    public void ResetMagnet()
    {
        magnetCenter = null;
        player.SetIsMagnetized(false);
    }
}
