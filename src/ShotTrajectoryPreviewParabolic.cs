/*
 * Draws a preview of a shot's parabolic arc while the local player drags to aim, and can place a
 * pole at the predicted landing point. Start caches the input source and the ball transform, and
 * decides whether the pole is used. Each LateUpdate builds totalPoints samples from the launch
 * speed and the sand shot angle, and cuts the arc short where it meets colliders in layerMask. It
 * then lowers the samples by the hole's level offset and hands them to the LineRenderer.
 * ControlStatOverride picks the line colour from shot power, and Animate scrolls the line texture.
 */
using UnityEngine;

/// <summary>
/// The LineRenderer is guaranteed to exist, so Reset can fill lineRenderer from this GameObject.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class ShotTrajectoryPreviewParabolic : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject polePrefab;

    [Header("Components")]
    [SerializeField] private LineRenderer lineRenderer;
    /// <summary>
    /// Colliders on these layers end the drawn arc; trigger colliders are ignored.
    /// </summary>
    [SerializeField] private LayerMask layerMask;

    [Header("Trajectory Props")]
    [SerializeField] private int totalPoints = 20;
    [Header("Shader Animation Props")]
    [SerializeField] private Vector2 tiling = new Vector2(6f,1f);
    [SerializeField] private string mainTextureName = "_MainTex";

    private GuidelinePole pole;
    private InputBall input;
    private Transform ballTransform;
    private bool useNewGuidelinePole;
    private GolfPlayer player;

    /// <summary>
    /// currentSign moves between -1 and 1 toward targetSign, and targetSign flips each time it is
    /// reached.
    /// </summary>
    private float currentSign = 0;
    private  float targetSign = 1.0f;

    private int mainTextureId;

    private void Reset()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    void Awake()
    {
        player = GetComponentInParent<GolfPlayer>();

        mainTextureId = Shader.PropertyToID(mainTextureName);
    }

    void Start()
    {
        input = Manager<InputsManager>.Instance.InputBall;
        ballTransform = player.BallRigidbody.transform;
        // With no ConfigurationManager the pole is used; otherwise the "useGuidelinePole" flag
        // decides, defaulting to false.
        useNewGuidelinePole = ConfigurationManager.Instance ? ConfigurationManager.Instance.GeneralConfigs.GetBoolValue("useGuidelinePole", false) : true;
        if (useNewGuidelinePole && player.IsPlayer())
        {
            InstantiatePole();
        }
    }

    private void InstantiatePole()
    {
        var instance = Instantiate(polePrefab);

        pole = instance.AddComponent<GuidelinePole>();
        pole.Owner = player;
    }

    void LateUpdate()
    {
        if (player == null)
        {
            player = GetComponentInParent<GolfPlayer>();
        }

        // Only the local player's instance draws anything; for others the line renderer is left
        // untouched.
        if (!player.IsPlayer())
        {
            return;
        }

        bool preview = input.IsDragging && Manager<InputsManager>.Instance.IsInputEnable; ;

        if (preview)
        {
            Color color;
            lineRenderer.enabled = true;

            Vector3[] positions = new Vector3[totalPoints];
            
            // Aiming is flattened onto the horizontal plane, so the arc's height comes only from
            // the shot angle.
            Vector3 direction = input.CurrentDirection;
            direction.y = 0f;
            direction.Normalize();

            ControlStatOverride(ref direction, out color);

            lineRenderer.startColor = new Color(color.r, color.g, color.b, 1.0f);
            lineRenderer.endColor   = new Color(color.r, color.g, color.b, 0.1f);

            float shootAngleOnSand = GameConstants.Instance.GameConstantsSO.ShootAngleOnSand;
            float angleInRadians = shootAngleOnSand * Mathf.Deg2Rad;

            Vector3 ballPosition = ballTransform.position;
            float shootPower = input.CurrentShootPower;

            float angleInTan = Mathf.Tan(angleInRadians);
            float gravityPositive = Mathf.Abs(Physics.gravity.y);
            float v0 = player.GetInitialVelocity(shootPower, input.CurrentDirection).magnitude;
            float cosVal = Mathf.Cos(angleInRadians);

            // Flat-ground range v0² sin(2θ) / g, for example v0 = 10 and θ = 45° give 100 * 1 /
            // 9.81 ≈ 10.19 units.
            float deltaXFromStart = ((v0 * v0) * Mathf.Sin(2*angleInRadians)) / gravityPositive;
            float currentLevelOffset = player.CurrentHole != null ? player.CurrentHole.CurrentLevelOffset : 0f;
            // Landing point at launch height along the aim, lowered by the level offset, which is
            // the same shift later applied to the line.
            Vector3 fullDestination = ballPosition +  direction.normalized * deltaXFromStart + Vector3.down * currentLevelOffset;

            if (useNewGuidelinePole)
            {
                if (pole == null)
                {
                    InstantiatePole();
                }
                
                pole.transform.position = fullDestination;
            }

            for (int i = 0; i < positions.Length; i++)
            {

                // Runs from 0 at the first sample to exactly 1 at the last, so with 20 points i =
                // 19 gives 1.
                float percent = (float)i / (positions.Length - 1);
                // With a multiplier of 1 the last sample reaches the landing distance, and larger
                // values sample past it.
                float deltaX = deltaXFromStart * percent * player.PlayerClubStatHandler.ParabolicGuideLineConfig.ParabolicCurveMultiplier;
                float numerator = gravityPositive * deltaX * deltaX;
                float denominator = 2f * v0 * cosVal * v0 * cosVal;
                // Projectile height y = x tanθ − g x² / (2 v0² cos²θ); at x = 10.19, θ = 45° and
                // v0 = 10 this gives 10.19 − 9.81 * 103.8 / 100 ≈ 0, matching the range above.
                float deltaY = deltaX * angleInTan - numerator / denominator;

                positions[i] = ballPosition + direction * deltaX;
                positions[i].y = ballPosition.y + deltaY;

                if (i > 0)
                {
                    Vector3 endPosition = positions[i];
                    Vector3 aux = endPosition - positions[i - 1];

                    // Casts from the new sample onward for one segment length, and also checks a
                    // 0.1 radius sphere around the sample.
                    Ray ray = new Ray(positions[i], aux);
                    RaycastHit hit;
                    bool finished = Physics.Raycast(ray, out hit, aux.magnitude, layerMask, QueryTriggerInteraction.Ignore);
                    Collider[] colliders = Physics.OverlapSphere(positions[i], 0.1f, layerMask, QueryTriggerInteraction.Ignore);
                    finished = colliders.Length > 0 || finished;

                    if (finished)
                    {
                        // The hit sample is kept and every later slot copies it, so the line stops
                        // there while the array length stays totalPoints.
                        i++;
                        for (; i < positions.Length; i++)
                        {
                            positions[i] = positions[i - 1];
                        }
                        break;
                    }
                }
            }

            // Hands the flattened, normalized direction back to the input.
            input.CurrentDirection = direction;



            // Applied after the collision tests, so the raycasts use the unshifted heights.
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] += Vector3.down * currentLevelOffset;
            }

            SetPoints(positions);
            
            Animate();
        }
        else
        {
            // Clears the aim direction whenever no preview is shown.
            input.CurrentDirection = Vector3.zero;
            lineRenderer.enabled = false;
        }
    }

    private void Animate()
    {
        lineRenderer.material.SetTextureScale(mainTextureId, tiling);

        Vector2 offset = lineRenderer.material.GetTextureOffset(mainTextureId);
        // Offset falls by one unit per second; on reaching 0 it wraps to 1, so for example 0.01 −
        // 0.016 clamps to 0 and becomes 1.
        float newOffsetX = Mathf.Clamp01(offset.x - Time.deltaTime); 

        if (newOffsetX == 0)
        {
            newOffsetX = 1;
        }

        lineRenderer.material.SetTextureOffset(mainTextureId, new Vector2(newOffsetX,0));

    }

    private void SetPoints(Vector3[] positions)
    {
        lineRenderer.positionCount = positions.Length;
        lineRenderer.SetPositions(positions);
    }

    private void ControlStatOverride(ref Vector3 direction, out Color color)
    {
        float shootPower = input.CurrentShootPower;

        float threshold = player.PlayerClubStatHandler.ControlConfig.PowerThreshold;
        float minSpeed = player.PlayerClubStatHandler.ControlConfig.MinSpeed;
        float maxSpeed = player.PlayerClubStatHandler.ControlConfig.MaxSpeed;

        if (shootPower >= threshold)
        {
            // Power is mapped from [threshold, 1] onto [0, 1] to choose the oscillation speed; for
            // example threshold 0.8 and power 0.9 give 0.5, halfway between MinSpeed and MaxSpeed.
            float lerpBetweenThreshAnd1 = Mathf.InverseLerp(threshold, 1f, shootPower);
            float currentMovementSign = Mathf.Lerp(minSpeed, maxSpeed, lerpBetweenThreshAnd1);

            // MoveTowards lands exactly on the target, so the equality test below does fire and
            // the sign then reverses.
            currentSign = Mathf.MoveTowards(currentSign, targetSign, Time.deltaTime * currentMovementSign);

            if (currentSign == targetSign)
            {
                targetSign *= -1;
            }
            
            // Colour follows |currentSign|: 0 gives green and 1 gives red.
            color = Color.Lerp(Color.green, Color.red, Mathf.Abs(currentSign));
        }
        else
        {
            // Reset so that the next time power passes the threshold the colour starts from green.
            currentSign = 0;
            color = Color.white;
        }
    }

    /// <summary>
    /// Sets both end colours with the given alphas plus a material colour property; during a
    /// preview LateUpdate overwrites the end colours each frame.
    /// </summary>
    public void SetColor(string propertyName, Color color, float startAlpha, float endAlpha)
    {
        lineRenderer.startColor = new Color(color.r, color.g, color.b, startAlpha);
        lineRenderer.endColor = new Color(color.r, color.g, color.b, endAlpha);
        lineRenderer.material.SetColor(propertyName, color);
    }
}
