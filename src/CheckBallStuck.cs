using UnityEngine;

/// <summary>
/// Respawns the player's ball at its last shot point when it keeps moving without getting anywhere
/// (caught on an edge, jittering against a wall).
/// </summary>
public class CheckBallStuck : MonoBehaviour
{
    [SerializeField]
    private float checkInterval = 3f;
    [SerializeField]
    private float minDistance = 0.05f;

    private GolfPlayer player;
    private Vector3 lastPosition;
    private float timer;

    private void Awake()
    {
        player = GetComponent<GolfPlayer>();
    }

    private void OnEnable()
    {
        timer = 0f;
    }

    private void Update()
    {
        if (!player.IsMoving() || player.IsInHole || player.IsRespawning)
        {
            timer = 0f;
            lastPosition = player.BallRigidbody.position;
            return;
        }

        timer += Time.deltaTime;
        if (timer < checkInterval)
        {
            return;
        }
        timer = 0f;
        if (Vector3.Distance(lastPosition, player.BallRigidbody.position) < minDistance)
        {
            player.RespawnToLastShootPointDelayed();
        }
        lastPosition = player.BallRigidbody.position;
    }
}
