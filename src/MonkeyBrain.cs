/*
 * A ScriptableObject asset that holds one bot difficulty's tuning values, edited in the inspector.
 * One header groups the learning-mode settings: club power, raycast direction search, the force
 * range and save thresholds. Another header groups the testing-mode limits for discarding shots.
 * The nested Calibration pairs an integer distance from par with a rate. Warning 0414 is
 * suppressed across all members.
 */
using UnityEngine;

public class MonkeyBrain : ScriptableObject
{

#pragma warning disable 0414
    /// <summary>
    /// Its values can be set only through the constructor; Unity's serializer stores fields, not
    /// auto-properties, so these two are not saved with the asset.
    /// </summary>
    [System.Serializable]
    public class Calibration
    {
        public int DistanceFromPar { get; private set; }
        public float Rate { get; private set; }

        public Calibration(int dist, float rate)
        {
            DistanceFromPar = dist;
            this.Rate = rate;
        }
    }

    [Tooltip("Bot Difficulty")]
    public golf.ownership_info.level_type Type;

    [Header("[Learning Mode]")]

    [Tooltip("Power ClubStat [1-5]")][Range(1, 5)]
    public int ClubPower = 1;

    [Tooltip("Used to skip saving records with a non wanted number of shots")]
    public int PAR_Minus;

    public int PAR_Adder = 3;

    [Tooltip("What is included in raycast detection")]
    public LayerMask LayerMask;

    [Tooltip("Are 'Triggers' included in raycast detection?")]
    public QueryTriggerInteraction QueryTriggerInteraction;

    [Tooltip("Number of directions which bot can shoot")]
    public int RaysCount = 8;

    [Tooltip("Bot Sight Radius")]
    public float RaycastMaxDistance = 10f;

    [Tooltip("Max half-angle for possible directions to shoot")]
    public float RaycastMaxHalfAngle = 90f;

    [Tooltip("Add a direction towards next Graph Point?")]
    public bool AddForwardRay = true;
    
    /// <summary>
    /// MinForce and MaxForce are each limited to 0–1 in the inspector, but nothing keeps MinForce
    /// at or below MaxForce.
    /// </summary>
    [Tooltip("Normalized MIN shoot force [0-1]")][Range(0f, 1f)]
    public float MinForce = 0.1f;
    
    [Tooltip("Normalized MAX shoot force [0-1]")][Range(0f, 1f)]
    public float MaxForce = 1.0f;

    [Tooltip("Distance to reach in order to save a shot")]
    public float shotDistanceThreshold = 3f;

    [Tooltip("Distance to reach from sand in order to save a shot")]
    public float shotDistanceThresholdOnSand = 0.5f;

    [Range(0f, 1f)]
    [Tooltip("Rate by which a 'Wrong Shot' is saved [0-1]")]
    public float SaveWrongShotRate = 0.1f;


    [Header("[Testing Mode]")]

    [Tooltip("The shot is 'DISCARDED' from Testing if the number of additive shot is over this value")]
    public int MaxAdditiveShots = 3;

    [Tooltip("The shot is 'DISCARDED' from Testing if the sum of all shot errors is over this value")]
    public float MaxTotalDistanceError = 0.1f;
    /// <summary>
    /// Unity does not serialize static fields, so these two limits are shared by every brain and
    /// cannot be set per difficulty asset, unlike MaxTotalDistanceError.
    /// </summary>
    public static float MaxTotalDistanceErrorSand = 2f;
    public static float MaxTotalDistanceErrorIce = 2f;
#pragma warning restore 0414
}
