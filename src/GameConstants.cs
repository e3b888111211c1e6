/*
 * Holds tunable gameplay values in a ScriptableObject asset, with a scene singleton that exposes
 * two such assets. GameConstants keeps the first instance to run Awake in Instance and destroys
 * the GameObject of any later one. The asset groups ball physics, camera, terrain drag, aim help,
 * hole magnet, audio, input and misc values, and it picks a shot-power curve by club power.
 * PlayerLeftInfo is a small value record of an ID, a display name and a long user id.
 */
using UnityEngine;

public class GameConstants : MonoBehaviour
{
    public GameConstantsSO GameConstantsSO;
    
    public GameConstantsSO GameConstantsSOForMonkeys;

    /// <summary>
    /// Set only in Awake, so code that reads it before any GameConstants has woken gets null.
    /// </summary>
    public static GameConstants Instance { get; private set; }

    void Awake()
    {
        if (Instance != null)
        {
            // Removes the whole duplicate GameObject, not just this component, and leaves Instance
            // pointing at the first one.
            Destroy(gameObject);
        }
        else { Instance = this; }
    }
}

/// <summary>
/// The field initializers below only give defaults for a newly created asset, because values saved
/// in the asset replace them when it loads.
/// </summary>
[System.Serializable]
public class GameConstantsSO : ScriptableObject
{
    [Header("Ball Physics")] 
    public bool EnableBounceOverride;
    /// <summary>
    /// The five curves are chosen by club power in EvaluatePowerByDistance and are sampled with the
    /// distance as their input.
    /// </summary>
    public AnimationCurve ShotPowerByDistanceCurve0;
    public AnimationCurve ShotPowerByDistanceCurve1;
    public AnimationCurve ShotPowerByDistanceCurve2;
    public AnimationCurve ShotPowerByDistanceCurve3;
    public AnimationCurve ShotPowerByDistanceCurve4;
    public float VelocityMultiplierAfterBounce = 1.1f;
    public float VelocityMultiplierOnEachBounce = 0.1f;
    public float BounceOnGroundRecognitionThreshold = 1.0f;
    public float GroundRecognitionAngle = 10.0f;
    public float ForceAddedAfterBounce = 10.0f;
    public float ImpulseOnBounceThreshold = 1.0f;
    public float VelocityMagnitudeOnFirstBounce = 3.4f;
    public float MaxSlopeForRolling = 30.0f;
    public bool EnableCheckBallStuckOnSlope = true;
    public float WaterSplashSpeedThreshold = 4.0f;

    [Header("Camera values")] 
    public Vector3 CameraPositionOffset = new Vector3(0, 1.9f, -2.4f);
    
    [Header("Camera animations values")]
    public float GoToAirAfterHole_WaitTime = 0.8f;
    public float GoToAirAfterHole_lerpSpeed = 6.0f;
    public Vector3 GoToAirAfterHole_Position = new Vector3(0, 4.0f, -4.0f);
    public Vector3 GoToAirAfterHoleTarget_Position = new Vector3(0, 4.0f, -4.0f);

    [Header("Terrains values")] 
    public float BallBaseDrag = 0.7f;
    public float GrassDragCoeff = 1;
    public float SandDragCoeff = 14;
    public float IceDragCoeff = 0.01f;
    public float IceBrakerCoeff = 2.0f;
    public float BallAngularDragOnIce = 0.1f;
    public float HighGrassDragCoeff = 5.0f;
    public float SlopeDragCoeff = 0.05f;

    [Header("Shoot values")] 
    public float ShootAngleOnSand = 45.0f;

    [Header("Accuracy values")]
    public float MinimumHelpingAngleTrigger = 5.0f;
    public float DegreePerLevel = 1.0f;
    public float TooCloseToHelpDistance = 3.0f;
    public float MagnetInnerRadiusIncrementPerLevel = 0.4f;

    [Header("Hole Magnet values")] 
    public float BaseMagnetInnerForce = 2.5f;
    public float RepulsivePower = 200.0f;
    public int MaximumAllowedAngleInner = 90;
    public float InnerRadius = 0.4f;
    public float InnerRadiusTiny = 0.27f;
    public float NoEscapeRadius = 0.4f;
    public float DeltaAltitude = 3.5f;
    public float MaxMagnetAttractBallSpeed = 8.0f;

    [Header("Audio Thresholds values")]
    public float BallRampSoundSqrMagnetudeThreshold = 20.0f;

    [Header("Input Tweak")]
    public float SpeedThresholdForInputEnableOnTapInRush = 1.0f;

    [Header("Misc")]
    public float OffgameMusicVolume = 0.3f;

    public float EvaluatePowerByDistance(int clubPower, float distance)
    {
        // Club powers 1 to 4 map to their own curves, and any other value, such as 0, 5 or −1,
        // falls through to Curve0; for example, clubPower 7 with distance 10 returns
        // ShotPowerByDistanceCurve0.Evaluate(10).
        switch (clubPower)
        {
            case 1:
                return ShotPowerByDistanceCurve1.Evaluate(distance);
            case 2:
                return ShotPowerByDistanceCurve2.Evaluate(distance);
            case 3:
                return ShotPowerByDistanceCurve3.Evaluate(distance);
            case 4:
                return ShotPowerByDistanceCurve4.Evaluate(distance);
            default:
                return ShotPowerByDistanceCurve0.Evaluate(distance);
        }
    }
}

/// <summary>
/// A value type, so each assignment or argument pass copies all three fields.
/// </summary>
public struct PlayerLeftInfo
{
    public uint ID;
    public string displayName;
    public string longUserId;
    public PlayerLeftInfo(uint ID, string displayName, string longUserId)
    {
        this.ID = ID;
        this.displayName = displayName;
        this.longUserId = longUserId;
    }
}
