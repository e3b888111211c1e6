/*
 * Draws the aiming guide for a golf shot while the local player drags the ball. It casts the aim
 * as a chain of straight segments that bounce off colliders until the shot's length is used up.
 * LateUpdate reads the drag, sets the oscillating colour and the curved power, and calls Compute.
 * Compute recurses once per bounce, reusing pooled renderers by segment index, and then merges
 * runs of slope segments into single lines. After computing, LateUpdate lowers every drawn point
 * by the hole's level offset; when dragging stops, all renderers go back to the shared pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class ShotTrajectoryHandler : MonoBehaviour
{
    [SerializeField]
    private ShotTrajectoryRenderer rendererPrefab;

    [SerializeField]
    private Vector3 startOffset;
    [SerializeField]
    private float baseLength = 1;
    [SerializeField]
    private LayerMask layerMask;
    [SerializeField]
    private bool projectSlopeNormalOnDirectionPlane;
    [SerializeField, Range(0, 1)]
    private float detectSlopeThreshold = 0.1f;
    [SerializeField]
    private float maxReflectionAngle;
    [SerializeField]
    private float normalOffsetCoeff = 0.1f;
    [SerializeField]
    private float reflectionAngleOffset = 1;

    /// <summary>
    /// Cached in Start; LateUpdate reads drag state, power and direction from it and clears the
    /// direction when dragging ends.
    /// </summary>
    private InputBall input;
    private Transform ballTransform;
    private GolfPlayer player;
    /// <summary>
    /// Oscillation value for ControlStatOverride. It moves toward targetSign, and targetSign flips
    /// between +1 and -1 each time it is reached, so currentSign ping-pongs across [-1, 1].
    /// </summary>
    private float currentSign;
    private float targetSign = +1;

    /// <summary>
    /// Segment renderers indexed by bounce number. Compute reuses the entry at lineIndex when
    /// present and trims entries past the last segment.
    /// </summary>
    private List<ShotTrajectoryRenderer> renderers = new List<ShotTrajectoryRenderer>();
    /// <summary>
    /// One renderer per merged run of slope segments, reused by run index in MergeOnSlopeRenderers.
    /// </summary>
    private List<ShotTrajectoryRenderer> mergedRenderers = new List<ShotTrajectoryRenderer>();

    private static bool isRegistered;

    private ShotTrajectoryRenderer parabolicDownFallRenderer;
    private List<Vector3> parabolicDownFallPoints = new List<Vector3>();
    private int tintColorPropertyId;

    private void Awake()
    {
        player = GetComponentInParent<GolfPlayer>();
    }

    private void OnEnable()
    {
        // Only the local player's handler touches the shared pool; LateUpdate and OnDestroy use
        // the same check.
        if (player.IsPlayer())
        {
            Pool<ShotTrajectoryRenderer>.Register(() => Instantiate(rendererPrefab), 10);
        }
    }

    private void Start()
    {
        input = Manager<InputsManager>.Instance.InputBall;
        ballTransform = GameManager.Instance.ThePlayer.BallRigidbody.transform;
    }

    private void LateUpdate()
    {
        if (!player.IsPlayer())
        {
            return;
        }

        // Direction is flattened to the horizontal plane before use, so the first segment always
        // starts level; only bounces can tilt it.
        if (input.IsDragging && Manager<InputsManager>.Instance.IsInputEnable)
        {
            Color color1;
            float shootPower = input.CurrentShootPower;
            Vector3 direction1 = input.CurrentDirection;
            direction1.y = 0;
            direction1.Normalize();
            ControlStatOverride(ref direction1, out color1);
            // The curve replaces the raw power from here on, so both the guide's length and the
            // alpha ratio t in Compute use the curved value.
            GuidelineStatOverride(ref shootPower);
            Vector3 startPoint = ballTransform.position + startOffset;
            float alphaColorMultiplier = player.PlayerClubStatHandler.GuideLineConfig.AlphaColorMultiplier;
            // Raycasts inside Compute run on unshifted positions; the level offset below only
            // moves the drawn points afterwards.
            Compute(0, startPoint, direction1, baseLength * shootPower, color1, shootPower, alphaColorMultiplier);

            // Compute rewrites each segment's points every frame, so subtracting
            // CurrentLevelOffset here does not build up across frames.
            if (this.renderers != null && player.CurrentHole != null)
            {
                for (int i = 0; i < renderers.Count; i++)
                {
                    var renderer = renderers[i];
                    if (renderer != null)
                    {
                        var points = renderer.GetPoints();
                        if (points != null)
                        {
                            for (int j = 0; j < points.Length; j++)
                            {
                                points[j] += Vector3.down * player.CurrentHole.CurrentLevelOffset;
                            }
                        }

                        renderer.SetPoints(points);
                    }
                }
            }

            // Apply currentLevelOffset to the merged renderer's points if it exists
            float currentLevelOffset = player.CurrentHole != null ? player.CurrentHole.CurrentLevelOffset : 0f;
            // Only the first merged renderer is shifted; any other merged runs keep their
            // unshifted points.
            if (mergedRenderers != null && mergedRenderers.Count > 0)
            {
                var mergedRenderer = mergedRenderers[0];
                if (mergedRenderer != null)
                {
                    var mergedPoints = mergedRenderer.GetPoints();
                    for (int i = 0; i < mergedPoints.Length; i++)
                    {
                        Vector3 point = mergedPoints[i];
                        point += Vector3.down * currentLevelOffset;
                        mergedPoints[i] = point;
                    }

                    mergedRenderer.SetPoints(mergedPoints);
                }
            }
        }
        else
        {
            // Leaving the drag state returns every segment and merged renderer to the pool and
            // empties both lists.
            RecycleLineRenderers(renderers);
            RecycleLineRenderers(mergedRenderers);

            if (parabolicDownFallRenderer != null)
            {
                RecycleLineRenderer(parabolicDownFallRenderer);
                parabolicDownFallRenderer = null;
            }

            input.CurrentDirection = Vector3.zero;
        }
    }

    private void OnDestroy()
    {
        if (player.IsPlayer())
        {
            Pool<ShotTrajectoryRenderer>.DeRegister(x => { Destroy(x); });
        }
    }

    public bool Truncate { get; private set; }
    public Vector3 StartPointToTruncate { get; private set; }

    /// <summary>
    /// Builds one segment from start along direction and recurses for the next bounce until
    /// remainingLength reaches zero or the ray hits nothing. MergeOnSlopeRenderers runs as each
    /// recursion level returns, so the outermost call merges the full chain last.
    /// </summary>
    private void Compute(int lineIndex, Vector3 start, Vector3 direction, float remainingLength, Color color, float pow, float alphaColorMultiplier)
    {
        if (remainingLength <= 0)
        {
            return;
        }

        ShotTrajectoryRenderer renderer;
        if (lineIndex < renderers.Count)
        {
            renderer = renderers[lineIndex];
            // Renderers hidden by an earlier merge are reactivated here, because each frame
            // rebuilds the chain from scratch.
            renderer.gameObject.SetActive(true);
        }
        else
        {
            renderer = GetLineRenderer();
            renderers.Add(renderer);
        }

        renderer.name = "Line " + lineIndex;

        Vector3 end = start + direction * remainingLength;
        // Fraction of the full guide still unused at this segment's start. It is 1 for the first
        // segment and is used as the start alpha. For example, baseLength 2 and pow 0.5 give a
        // total length of 1; a segment starting with 0.6 left gets t = 0.6.
        float t = (remainingLength) / (baseLength * pow);
        float endT = 0;
        // endT is 0 here, so a segment that hits nothing fades to zero alpha at its end; a hit
        // recomputes endT below.
        renderer.SetColor(color, t * alphaColorMultiplier, endT * alphaColorMultiplier);
        Ray ray = new Ray(start, direction);
        float distance = Vector3.Distance(start, end);

        if (Physics.Raycast(ray, out var hitInfo, distance, layerMask, QueryTriggerInteraction.Ignore))
        {
            Vector3 normalOffset;
            bool ignoreReflectionAngle = false;
            // A normal pointing upward by more than the threshold counts as walkable slope rather
            // than wall. Its hit point is lifted along the normal so the line sits above the
            // surface.
            if (hitInfo.normal.y > detectSlopeThreshold)
            {
                renderer.IsOnSlope = true;
                normalOffset = hitInfo.normal * normalOffsetCoeff;
                if (projectSlopeNormalOnDirectionPlane)
                    hitInfo.normal = Vector3.ProjectOnPlane(hitInfo.normal, Vector3.Cross(Vector3.up, direction));

                ignoreReflectionAngle = true;
            }
            else
            {
                renderer.IsOnSlope = false;
                normalOffset = Vector3.zero;
            }

            Vector3 modifiedHitPoint = hitInfo.point + normalOffset;
            renderer.SetPoints(start, modifiedHitPoint);
            // Length is taken to the raw hit point, not the lifted one, so the lift does not
            // shorten the guide.
            remainingLength -= Vector3.Distance(start, hitInfo.point);

            Vector3 preReflectDirection = direction;
            direction = Vector3.Reflect(direction, hitInfo.normal);

            if (!renderer.IsOnSlope)
            {
                // The sign of the cross product's y shows which way the reflection turned. Because
                // Unity is left-handed, both branches rotate the direction a further
                // reflectionAngleOffset degrees in that same sense, widening the bounce. An exact
                // reversal gives zero and no extra turn.
                Vector3 angle = Vector3.Cross(preReflectDirection, direction);
                if (angle.y > 0)
                {
                    direction = Quaternion.Euler(0, reflectionAngleOffset, 0) * direction;
                }
                else if (angle.y < 0)
                {
                    direction = Quaternion.Euler(0, -reflectionAngleOffset, 0) * direction;
                }
            }

            if (ignoreReflectionAngle && Vector3.Angle(preReflectDirection, direction) > maxReflectionAngle)
            {
                // the reflect direction will go too much up, modify it to be a greater angle
                var leftAxis = Vector3.Cross(preReflectDirection, hitInfo.normal);
                // upAxis is the incoming direction's tangent along the surface. Rotating it by
                // maxReflectionAngle about leftAxis caps how steeply a slope bounce rises.
                var upAxis = Vector3.Cross(hitInfo.normal, leftAxis);
                direction = Quaternion.AngleAxis(maxReflectionAngle, leftAxis) * upAxis;
            }

            start = modifiedHitPoint;
            // Alpha at the bounce point, e.g. a total length of 1 with 0.6 left after the hit
            // gives endT = 0.6, which the next segment also starts from as its t.
            endT = (remainingLength) / (baseLength * pow);
            renderer.SetColor(color, t * alphaColorMultiplier, endT * alphaColorMultiplier);

            Compute(lineIndex + 1, start, direction, remainingLength, color, pow, alphaColorMultiplier);
        }
        else
        {
            if (lineIndex > 0)
            {
                // The final segment inherits the slope flag from the previous one, so a line
                // leaving a slope joins that slope's merged run.
                renderer.IsOnSlope = renderers[lineIndex - 1].IsOnSlope;
            }
            else
            {
                renderer.IsOnSlope = false;
            }

            renderer.SetPoints(start, end);
            int pointsCount = renderer.PointsCount;
            float maxDistance = 1;
            for (int i = 0; i < pointsCount; i++)
            {
                Vector3 point = renderer.GetPointByIndex(i);
                Ray down = new Ray(point, Vector3.down);
                // Segments after the first are checked for floor 0.2 units beneath each sampled
                // point. The first point without floor becomes StartPointToTruncate. Once a later
                // point is at least maxDistance beyond it, the end is cut to maxDistance past that
                // point, measured from start along direction.
                if (lineIndex > 0 && !Physics.Raycast(down, out hitInfo, 0.2f, layerMask, QueryTriggerInteraction.Ignore))
                {
                    // didn't hit floor, so we truncate whole trajectory
                    if (!Truncate)
                    {
                        Truncate = true;
                        StartPointToTruncate = point;
                    }

                    float distanceStartToStartTruncate = Vector3.Distance(point, StartPointToTruncate);
                    float distanceTruncateToStart = Vector3.Distance(start, StartPointToTruncate);

                    if (distanceStartToStartTruncate >= maxDistance)
                    {
                        end = start + direction * (distanceTruncateToStart + maxDistance);
                    }
                }
                else
                {
                    // Any point with floor below clears Truncate, so truncation restarts from the
                    // next floorless point.
                    Truncate = false;
                    StartPointToTruncate = point;
                }
            }

            renderer.SetPoints(start, end);

            // This segment is the last in the chain, so renderers left over from a longer chain in
            // an earlier frame are recycled.
            while (renderers.Count > lineIndex + 1)
            {
                var r = renderers[lineIndex + 1];
                RecycleLineRenderer(r);
                renderers.Remove(r);
            }
        }

        renderer.name += " " + renderer.IsOnSlope;
        MergeOnSlopeRenderers();
    }

    private void ComputeParabolicDownFall(Vector3 start, Vector3 direction, int attempts, float power)
    {
        float leftAngle = Mathf.Lerp(50f, 10f, power);
        float maxLength = 0.5f;

        Vector3 leftAxis = Vector3.Cross(direction, Vector3.up);
        Vector3 downDirection = Quaternion.AngleAxis(-leftAngle, leftAxis) * direction;
        Ray ray = new Ray(start, downDirection);
        Debug.DrawRay(ray.origin, ray.direction, Color.red);
        if (Physics.Raycast(ray, out var hitInfo, maxLength, layerMask, QueryTriggerInteraction.Ignore))
        {
            parabolicDownFallPoints.Add(hitInfo.point);
            if (parabolicDownFallRenderer == null)
            {
                parabolicDownFallRenderer = GetLineRenderer();
            }

            parabolicDownFallRenderer.SetPoints(parabolicDownFallPoints.ToArray());
        }
        else
        {
            var nextPoint = ray.origin + ray.direction;
            parabolicDownFallPoints.Add(nextPoint);
            if (attempts == 100)
            {
                if (parabolicDownFallRenderer == null)
                {
                    parabolicDownFallRenderer = GetLineRenderer();
                }

                parabolicDownFallRenderer.SetPoints(parabolicDownFallPoints.ToArray());
                return;
            }

            ComputeParabolicDownFall(nextPoint, downDirection, ++attempts, power);
        }
    }

    private void MergeOnSlopeRenderers()
    {
        List<ShotTrajectoryRenderer> onSlopeRenderers = new List<ShotTrajectoryRenderer>();
        int mergedLineIndex = -1;
        for (int i = 0; i < renderers.Count; i++)
        {
            ShotTrajectoryRenderer renderer = renderers[i];
            // A run is the consecutive slope segments plus the first non-slope segment right after
            // them. For flags [F,T,T,F,F], segments 1–3 form one run and are merged when segment 4
            // is reached.
            if (renderer.IsOnSlope || i > 0 && !renderer.IsOnSlope && renderers[i - 1].IsOnSlope)
            {
                onSlopeRenderers.Add(renderer);
            }
            else
            {
                // Runs shorter than two are not merged and stay as separate segments.
                if (onSlopeRenderers.Count >= 2)
                {
                    mergedLineIndex++;
                    MergeOnSlopeRenderers(onSlopeRenderers, mergedLineIndex);
                    onSlopeRenderers.Clear();
                }
            }
        }

        if (onSlopeRenderers.Count >= 2)
        {
            mergedLineIndex++;
            MergeOnSlopeRenderers(onSlopeRenderers, mergedLineIndex);
            onSlopeRenderers.Clear();
        }

        // Merged renderers past the last index used this pass belong to runs that no longer exist
        // and are recycled.
        while ((++mergedLineIndex) < mergedRenderers.Count)
        {
            var r = mergedRenderers[mergedLineIndex];
            RecycleLineRenderer(r);
            mergedRenderers.Remove(r);
        }
    }

    /// <summary>
    /// Concatenates the run's points into one line and hides the source segments. The merged line
    /// takes the first segment's start colour and start alpha, and the last segment's end alpha, so
    /// the fade continues across the run.
    /// </summary>
    private void MergeOnSlopeRenderers(List<ShotTrajectoryRenderer> onSlopeRenderers, int mergedLineIndex)
    {
        List<Vector3> points = new List<Vector3>();
        ShotTrajectoryRenderer renderer;
        for (int i = 0; i < onSlopeRenderers.Count; i++)
        {
            renderer = onSlopeRenderers[i];
            points.AddRange(renderer.GetPoints());
            renderer.gameObject.SetActive(false);
        }

        if (mergedLineIndex < mergedRenderers.Count)
        {
            renderer = mergedRenderers[mergedLineIndex];
            renderer.gameObject.SetActive(true);
        }
        else
        {
            renderer = GetLineRenderer();
            mergedRenderers.Add(renderer);
        }

        renderer.name = "MergedLine " + mergedLineIndex;
        renderer.SetPoints(points.ToArray());

        // get start color of first slope renderer and end color of last slope renderer
        var firstRenderer = onSlopeRenderers.First();
        var lastRenderer = onSlopeRenderers.Last();
        renderer.SetColor(firstRenderer.GetStartColor(), firstRenderer.GetStartColor().a, lastRenderer.GetEndColor().a);
    }

    private ShotTrajectoryRenderer GetLineRenderer()
    {
        ShotTrajectoryRenderer r = Pool<ShotTrajectoryRenderer>.GetInstance(x =>
        {
            // Pooled renderers are parented under this handler and shown on checkout;
            // RecycleLineRenderer hides them again.
            x.transform.SetParent(this.transform);
            x.gameObject.SetActive(true);
        });

        return r;
    }

    private void RecycleLineRenderer(ShotTrajectoryRenderer renderer)
    {
        Pool<ShotTrajectoryRenderer>.RecycleInstance(renderer, (x => { x.gameObject.SetActive(false); }));
    }

    /// <summary>
    /// Recycles every renderer in the list and then empties it, so the caller's list holds no
    /// pooled instances afterwards.
    /// </summary>
    private void RecycleLineRenderers(List<ShotTrajectoryRenderer> rs)
    {
        for (int i = 0; i < rs.Count; i++)
        {
            var r = rs[i];
            RecycleLineRenderer(r);
        }

        rs.Clear();
    }

    /// <summary>
    /// Above the club's power threshold, the colour swings from green at currentSign 0 to red at
    /// ±1. The swing speeds up with power: with threshold 0.8, power 0.9 gives t = 0.5 and a speed
    /// halfway between MinSpeed and MaxSpeed. Below the threshold the swing resets to 0 and the
    /// colour is white.
    /// </summary>
    private void ControlStatOverride(ref Vector3 direction, out Color color)
    {
        float power = input.CurrentShootPower;
        float powerThreshold = player.PlayerClubStatHandler.ControlConfig.PowerThreshold;
        float minSpeed = player.PlayerClubStatHandler.ControlConfig.MinSpeed;
        float maxSpeed = player.PlayerClubStatHandler.ControlConfig.MaxSpeed;
        if (power >= powerThreshold)
        {
            float t = Mathf.InverseLerp(powerThreshold, 1, power);
            float leftRightSpeed = Mathf.Lerp(minSpeed, maxSpeed, t);
            // At speed 2 and a deltaTime of 0.1, currentSign moves 0.2 per frame; it reaches the
            // target exactly, which the equality check below relies on to flip direction.
            currentSign = Mathf.MoveTowards(currentSign, targetSign, Time.deltaTime * leftRightSpeed);
            if (currentSign == targetSign)
            {
                targetSign *= -1;
            }

            color = Color.Lerp(Color.green, Color.red, Mathf.Abs(currentSign));
        }
        else
        {
            currentSign = 0;
            color = Color.white;
        }
    }

    private void GuidelineStatOverride(ref float power)
    {
        // Remaps power through the club's guideline curve; the result is the value Compute uses
        // for length and alpha.
        power = player.PlayerClubStatHandler.GuideLineConfig.Curve.Evaluate(power);
    }
}
