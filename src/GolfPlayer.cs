/*
 * Drives one golf ball in a match, whether it belongs to the local player, a bot run by
 * MonkeyAgent, or a remote opponent fed by network calls. Shots flow from OnShoot (or
 * OnShootFromNetwork) through aim correction and club power curves into the rigidbody, Update
 * stops the ball once it slows on the ground, and StopMoving makes it kinematic again and reports
 * its resting position. Reaching a hole runs OnReachHole, then UpdateHoleCounter moves the ball to
 * the next hole, where MoveToSpawnPoint places it. Respawns return the ball to the position saved
 * at the last shot. In rush mode the ball's path distance to the goal feeds the rank manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using golf;

public class GolfPlayer : MonoBehaviour
{
    /// <summary>
    /// Remote opponents whose reported position is at least this far from the local simulation are
    /// teleported rather than left to drift into place (see Move).
    /// </summary>
    private const float SNAP_DISTANCE = 1.5f;

    private const float SEND_POSITION_RATE = 0.3f;

    public enum PlayerTypes
    {
        Player,
        Opponent
    }

    public BallPowerHandler BallPowerHandler;
    public LayerMask AccuracyRayCastLayerMask;
    public Transform BallGfxTransform;
    public float HoleInTime;
    public LayerMask GroundLayer;
    public LayerMask GodRayMask;

    [Header(" ")]
    public PlayerUiObject uiObjects;
    public bool hasReachHoleDelayed;
    public ClubStatHandler PlayerClubStatHandler;

    [SerializeField]
    private Rigidbody ballRigidbody;
    [SerializeField]
    private Transform ballContainer;
    [SerializeField]
    private Transform shotCursorContainer;
    [SerializeField]
    private MeshRenderer BallMesh;

    public TrailRenderer trailRenderer;
    public GameObject trailsContainer;

    /// <summary>
    /// Defaults to Player, the first enum value, until one of the Initialize methods sets it;
    /// IsPlayer and IsBot also depend on whether the MonkeyAgent is enabled.
    /// </summary>
    private PlayerTypes playerType;
    private BallCollision ballCollision;
    private BallPhysics ballPhysics;
    private PlayerHoleMagnet holeMagnet;
    /// <summary>
    /// Time.time of the last local shot, read by RecentlyShot.
    /// </summary>
    private float startShootTime;
    private bool isMagnetized;
    private bool isInMovingArea;
    private bool lastHoleCompleted;
    /// <summary>
    /// Match time in milliseconds at which the current hole began, used to measure a hole's
    /// duration in standard play.
    /// </summary>
    private float matchTimeFromStartHole;
    /// <summary>
    /// True only while RespawnCoroutine is still counting down its delay;
    /// RespawnToLastShootPointDelayed uses it to cut that wait short.
    /// </summary>
    private bool WaitingToRespawn;
    private int holeCounter;
    private int currentPoints;
    private int shotsCount;
    /// <summary>
    /// Ball position captured at the moment of each local shot; every respawn path returns the ball
    /// here.
    /// </summary>
    private Vector3 lastSavedPos;
    private ShotTrajectoryHandler shotTrajectoryHandler;
    private ShotTrajectoryPreviewParabolic shotTrajectoryPreviewParabolic;
    private Coroutine respawnRoutine;
    private Coroutine OnReachHoleDelayedCoroutine;

    public bool shouldntUpdateRank;
    public float DistanceFromGoal;
    public Vector3 PositionOnGraph;

    /// <summary>
    /// Countdown in seconds that limits rank updates to one every 0.2 s.
    /// </summary>
    private float updateRankTimer;
    /// <summary>
    /// Camera forward at the last shot or the spawn point's forward on hole assignment, passed to
    /// every Spawned handler.
    /// </summary>
    private Vector3 lastLookDirection;
    private MonkeyAgent monkeyAgent;
    private List<CustomizationItemData> equippedHoleEffects;
    private ParticleSystem holeFx;
    private DeactivateAfter holeFxDeactivator;

    [Header("Shoot parameter")]
    public float PowMultiplier = 34.2f;
    public float ShotAngleCalcDistance = 0.1f;

    private bool isPlayerVisible = true;
    /// <summary>
    /// Id of the hole where the last networked shot was taken; starting at -1 means no hole matches
    /// until a shot is sent, so OnHoleCompleted is not reported for holes never shot on.
    /// </summary>
    private int lastShootTakenHoleId = -1;

    public int CurrentRank = 6;

    private bool areEffectsEnabled = true;

    /// <summary>
    /// Bots read their tuning from the monkey constants asset, everyone else from the main one, so
    /// thresholds such as MaxSlopeForRolling differ per kind of ball.
    /// </summary>
    private GameConstantsSO gameConstantsSO
    {
        get
        {
            if (IsBot())
            {
                return GameConstants.Instance.GameConstantsSOForMonkeys;
            }
            else
            {
                return GameConstants.Instance.GameConstantsSO;
            }
        }
    }

    public uint ID { get; set; }

    public string LongUserId { get; private set; }

    public int ShotsCount { get { return shotsCount; } }

    public int StartPositionID { get; private set; }

    public string UserId { get; private set; }

    public string Nickname { get; private set; }

    public bool IsPlaying { get; private set; }

    public CheckBallStuck CheckBallStuck { get; private set; }

    public int TotalScore { get; private set; }

    public bool IsInHole { get; private set; }

    public bool IsKinematic { get { return ballRigidbody.isKinematic; } }

    public bool IsRespawning { get; set; }

    public float SlopeAngle { get { return ballCollision.SlopeAngle; } }

    public TerrainType TerrainType { get { return ballCollision.TerrainType; } }

    public TerrainType PrevTerrainType { get { return ballCollision.PrevTerrainType; } }

    public bool IsOnGround { get { return ballCollision.IsOnGround; } }

    public bool WasOnGround { get { return ballCollision.WasOnGround; } }

    public bool IsOnSand { get { return ballCollision.IsOnSand; } }

    public bool WasOnSand { get { return ballCollision.WasOnSand; } }

    public bool IsOnIce { get { return ballCollision.IsOnIce; } }

    public bool WasOnIce { get { return ballCollision.WasOnIce; } }

    public bool IsOnGrass { get { return ballCollision.IsOnGrass; } }

    public bool WasOnGrass { get { return ballCollision.WasOnGrass; } }

    public bool CameFromHeaven { get { return ballCollision.CameFromHeaven; } }

    public golf.ownership_info.level_type BotLevel { get; private set; }

    public bool FirstTime { get; set; }

    public int HoleCounter { get { return holeCounter; } }

    public bool IsMagnetized { get { return isMagnetized; } }

    public bool IsInForceTrigger { get; private set; }

    public bool IsInMovingArea { get { return isInMovingArea; } }

    public Rigidbody BallRigidbody { get { return ballRigidbody; } }

    public string PlayerDisplayName { get { return string.IsNullOrEmpty(Nickname) ? UserId : Nickname; } }

    public Vector3 CurrentVelocity { get; private set; }

    public bool LastHoleCompleted { get { return lastHoleCompleted; } }

    public ShadowManager ShadowManager { get; private set; }

    public event Action<Vector3> Spawned;

    public event Action<int> RankChanged;

    public event Action<int> ScoreChanged;

    public event Action BeginHoleReached;

    public event Action EndHoleReached;

    public event Action Shot;

    public event Action Stopped;

    /// <summary>
    /// Hole matching HoleCounter, or null when no StageManager exists.
    /// </summary>
    public Hole CurrentHole
    {
        get
        {
            if (StageManager.Instance)
            {
                return StageManager.Instance.CurrentHoleById(HoleCounter);

            }
            return null;
        }
    }

    /// <summary>
    /// Hole before the current one; null on the first hole, where HoleCounter - 1 would be
    /// negative.
    /// </summary>
    public Hole PrevHole
    {
        get
        {
            if (StageManager.Instance && (HoleCounter - 1) >= 0)
            {
                return StageManager.Instance.CurrentHoleById(HoleCounter - 1);

            }
            return null;
        }
    }

    public float BallRadius { get; private set; }

    //MonoBehaviour callbacks
    private void Awake()
    {
        // Physics helpers live on the rigidbody's object, while trajectory, power, shadow and club
        // handlers are looked up among children, inactive ones included where the true flag is
        // passed.
        this.ballPhysics = this.ballRigidbody.GetComponent<BallPhysics>();
        this.ballCollision = this.ballRigidbody.GetComponent<BallCollision>();

        this.shotTrajectoryHandler = GetComponentInChildren<ShotTrajectoryHandler>(true);
        this.shotTrajectoryPreviewParabolic = GetComponentInChildren<ShotTrajectoryPreviewParabolic>(true);

        this.BallPowerHandler = GetComponentInChildren<BallPowerHandler>(true);

        this.ShadowManager = GetComponentInChildren<ShadowManager>(true);

        this.PlayerClubStatHandler = GetComponentInChildren<ClubStatHandler>();


        // Radius of the first child sphere collider, used to lift the ball off the ground by one
        // radius when snapping it down.
        this.BallRadius = GetComponentInChildren<SphereCollider>().radius;
        this.monkeyAgent = GetComponent<MonkeyAgent>();
        CheckBallStuck = GetComponent<CheckBallStuck>();
    }

    private void Start()
    {
        // Components are fetched again here, and the hole magnet only here, so code that runs
        // before Start must not use holeMagnet.
        this.ballCollision = this.ballRigidbody.GetComponent<BallCollision>();
        this.ballPhysics = this.ballRigidbody.GetComponent<BallPhysics>();
        this.holeMagnet = this.ballRigidbody.GetComponent<PlayerHoleMagnet>();



        // Only the local player follows hole assignment from the start; opponents subscribe later
        // in OnReachEndingHole.
        if (IsPlayer() && StageManager.Instance != null)
        {
            StageManager.Instance.CurrentHoleAssigned += OnStageManager_CurrentHoleAssigned;
        }

        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded += OnAllHolesLoaded;
        }

        this.ResetAll();
    }

    private void Update()
    {
        var isMoving = this.IsMoving();

        // Automatic stop: a ball that the local player or a bot controls, has slowed below the
        // IsMoving threshold, is touching ground and is still under gravity is frozen, unless a
        // respawn is under way. StopMoving may still refuse on steep slopes or special areas.
        if (this.IsPlayerOrBot() && isMoving == false && this.ballCollision.IsOnGround && ballRigidbody.useGravity && !IsRespawning)
        {
            this.StopMoving();
        }

        // Rush ranking is refreshed every frame until the ball is in the hole; UpdateRanking
        // throttles the real work.
        if (GameManager.Instance && GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush && !IsInHole)
        {
            UpdateRanking();
        }
    }


    private void OnDestroy()
    {
        // Unsubscribes the same handlers added in Start, under the same conditions.
        if (IsPlayer() && StageManager.Instance != null)
        {
            StageManager.Instance.CurrentHoleAssigned -= OnStageManager_CurrentHoleAssigned;
        }
        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded -= OnAllHolesLoaded;
        }
    }

    public void SetShotTrajectory(ShotTrajectoryType type)
    {
        // Only the local player sees a trajectory preview, so both previews are hidden for bots
        // and opponents.
        if (!IsPlayer())
        {
            this.shotTrajectoryHandler.gameObject.SetActive(false);
            this.shotTrajectoryPreviewParabolic.gameObject.SetActive(false);
            return;
        }

        switch (type)
        {
            case ShotTrajectoryType.Simple:
                this.shotTrajectoryHandler.gameObject.SetActive(true);
                this.shotTrajectoryPreviewParabolic.gameObject.SetActive(false);
                break;
            case ShotTrajectoryType.Parabolic:
                this.shotTrajectoryHandler.gameObject.SetActive(false);
                this.shotTrajectoryPreviewParabolic.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Initializes player data.
    /// </summary>
    public void InitializeThePlayer(uint id, string userId)
    {
        this.IsPlaying = true;
        this.ID = id;
        this.UserId = userId;

        // The long id comes from the locally stored player profile rather than from a parameter,
        // since this path sets up the local player.
        this.LongUserId = PlayerData.Instance.CoreDetails.Id;

        this.playerType = PlayerTypes.Player;
        this.holeCounter = 0;

        this.matchTimeFromStartHole = 0f;
        this.lastHoleCompleted = false;
        this.HoleInTime = 0f;
        // Infinite distance marks the ball as not yet measured on the graph.
        this.DistanceFromGoal = float.PositiveInfinity;

        this.IsRespawning = false;
        // Any respawn left over from an earlier match is cancelled so it cannot teleport the ball
        // after reinitialization.
        if (this.respawnRoutine != null)
        {
            StopCoroutine(this.respawnRoutine);
            this.respawnRoutine = null;
        }

        if (IsPlayer())
        {
            this.CheckBallStuck.enabled = true;
        }

        this.shotsCount = 0;

        this.TotalScore = 0;
        if (this.ScoreChanged != null)
        {
            this.ScoreChanged.Invoke(this.TotalScore);
        }

        InitializePlayerTrail();
        SetGraphicElementsEnabled(true);

        // Applies a configured mipmap bias to the ball texture; any failure, such as a missing
        // material or texture, is swallowed and the ball keeps its current bias.
        try
        {
            BallMesh.materials[0].mainTexture.mipMapBias = ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("BallMipmapLevelIngame", 0f);
        }
        catch (Exception)
        {

        }
    }

    private void OnAllHolesLoaded(bool success)
    {
        // A failed hole load leaves the hole effect unset.
        if (!success)
            return;

        SetupHoleFx();
    }

    private void SetupHoleFx()
    {
        // Lucky shot games use no hole effect, so nothing is created in that state.
        if (GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
        {
            equippedHoleEffects = null;
            try
            {
                if (IsPlayer())
                {
                    // The local player's equipped flag hole effects come from its own
                    // customization data; opponents' come from the opponent manager indexed by
                    // this ball's ID.
                    equippedHoleEffects = PlayerCustomizationDataManager.Get().GetCustomizationHandlerForSlot(CustomizableObjectType.Flag).GetEquippedItemsOfType(CustomizableObjectCategoryType.HoleEffect);
                }
                else
                {
                    equippedHoleEffects = GolfOpponentsCustomizationManager.Get().opponentCustomizationManagers[(int)ID].GetCustomizationHandlerForSlot(CustomizableObjectType.Flag).GetEquippedItemsOfType(CustomizableObjectCategoryType.HoleEffect);
                }

                // The effect object is created once and kept hidden until OnReachHole places and
                // plays it; editor-optimized balls and balls whose graphics are off never create
                // one. Any exception in the lookup leaves the effect unset.
                if (!Optimized && areEffectsEnabled && holeFx == null && equippedHoleEffects != null && equippedHoleEffects.Count > 0)
                {
                    holeFx = EffectsManager.Instance.AddEffect(equippedHoleEffects[0].OtherModel.apparence, Vector3.zero, 1f, equippedHoleEffects[0].OtherModel.duration, true).GetComponentInChildren<ParticleSystem>();
                    var holeFxObject = holeFx.transform.parent.gameObject;
                    holeFxObject.SetActive(false);
                    holeFxDeactivator = holeFxObject.GetComponent<DeactivateAfter>();
                }
            }
            catch (Exception)
            {

            }
        }
    }

    public void InvokeSpawnedEvent()
    {
        Spawned.Invoke(this.lastLookDirection);
    }

    /// <summary>
    /// Initializes the opponent data.
    /// </summary>
    public void InitializeOpponentData(uint id, string nickname, bool resetHoleCounter, string longUserId = "")
    {
        this.LongUserId = longUserId;
        this.IsPlaying = true;
        this.ID = id;
        this.Nickname = nickname;

        this.playerType = PlayerTypes.Opponent;

        // Opponent objects may be inactive before their data arrives, so the object is switched on
        // here.
        this.gameObject.SetActive(true);

        this.matchTimeFromStartHole = 0f;
        this.lastHoleCompleted = false;

        this.shotsCount = 0;
        this.TotalScore = 0;

        // Passing false keeps the opponent on its current hole, for example when data is refreshed
        // mid-match.
        if (resetHoleCounter)
        {
            this.holeCounter = 0;
        }

        InitializePlayerTrail();
        // Opponents never show the shot cursor.
        this.shotCursorContainer.gameObject.SetActive(false);
    }

    public void ResetAll()
    {
        if (GameManager.Instance)
            this.DisableBotAI();
    }

    private void OnStageManager_CurrentHoleAssigned(bool success)
    {
        // The spawn point's facing is remembered so the Spawned event can orient the camera along
        // it.
        if (success && this.CurrentHole != null)
        {
            var spawnPoint = this.CurrentHole.GetSpawnPoint(StartPositionID);
            lastLookDirection = spawnPoint.transform.forward;
        }

        // A newly assigned hole cancels the pending aerial camera switch from the previous hole.
        if (this.OnReachHoleDelayedCoroutine != null)
        {
            StopCoroutine(this.OnReachHoleDelayedCoroutine);
            this.OnReachHoleDelayedCoroutine = null;
        }
    }

    public bool IsMoving()
    {
        var isKinematic = ballRigidbody.isKinematic;

        bool isSpeedAboveThreshold = false;
        // Slopes use a lower speed threshold than flat ground: on a slope the ball counts as
        // moving down to 0.1 units per second, on flat ground only from 0.45, so a slow roll down
        // a slope is not cut off. A kinematic ball never counts as moving.
        if (ballCollision.SlopeAngle > 0)
        {
            isSpeedAboveThreshold = ballRigidbody.velocity.magnitude >= 0.1f;
        }
        else
        {
            isSpeedAboveThreshold = ballRigidbody.velocity.magnitude >= 0.45f;
        }

        return !isKinematic && isSpeedAboveThreshold;
    }

    public bool SpeedCheckForStopForGartenor()
    {
        // True only in rush mode for a grounded ball that is at or below the configured tap speed,
        // not rising and not on a slope.
        if (!IsOnGround)
        {
            return false;
        }

        if (GameManager.Instance != null && GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
        {
            if (ballRigidbody.velocity.magnitude <= gameConstantsSO.SpeedThresholdForInputEnableOnTapInRush)
            {
                if (ballRigidbody.velocity.y <= 0f && SlopeAngle <= 0f && IsOnGround)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Stops the player from moving.
    /// </summary>
    public void StopMoving(bool forceStop = false, bool forceGround = true)
    {
        // Without forceStop the ball keeps rolling on slopes steeper than MaxSlopeForRolling,
        // except on sand or during a respawn. It also keeps rolling in a moving-object area, under
        // a magnet or inside a force trigger.
        if (!forceStop)
        {
            //For Stopping Ball on Slope
            if (SlopeAngle > gameConstantsSO.MaxSlopeForRolling && !IsRespawning && !IsOnSand)
            {
                return;
            }

            if (this.isInMovingArea)
            {
                return;
            }

            if (IsMagnetized)
            {
                return;
            }

            if (IsInForceTrigger)
            {
                return;
            }
        }
        // put correctly the ball on the ground
        if (forceGround && IsPlayer())
        {
            var ballRb = this.BallRigidbody;
            RaycastHit hit;
            Ray ray = new Ray(ballRb.transform.position, Vector3.down);
            var hasHit = Physics.SphereCast(ray, 0.1f, out hit, this.BallRadius, LayerMask.GetMask("Ground"), QueryTriggerInteraction.Ignore);
            if (hasHit)
            {
                var normalOffset = hit.normal * this.BallRadius;
                var pointOnGround = hit.point + normalOffset;

                ballRb.transform.position = pointOnGround;
            }
        }

        // The resting position is sent as x_y_z with two decimals in invariant culture, so (1.234,
        // 0.5, -3) becomes "1.23_0.50_-3.00" whatever the device locale.
        if (IsPlayerOrBot() && ballRigidbody.useGravity && !isMagnetized && !IsInForceTrigger)
        {
            string pos = string.Empty;
            pos += this.ballRigidbody.transform.position.x.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "_";
            pos += this.ballRigidbody.transform.position.y.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "_";
            pos += this.ballRigidbody.transform.position.z.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);

            OnStopMoving.Send(this.ID + string.Empty, pos);
        }

        // Freezing makes the ball kinematic, which is what IsMoving and CanShoot test, and clears
        // both linear and spin velocity.
        ballRigidbody.useGravity = false;
        ballRigidbody.isKinematic = true;
        ballRigidbody.velocity = Vector3.zero;
        ballPhysics.AngularVelocity = Vector3.zero;

        if (this.Stopped != null)
        {
            this.Stopped.Invoke();
        }

        // Only the local player's camera planes react to the stop.
        if (IsPlayer())
        {
            if (CameraPlanesManager.Instance)
            {
                CameraPlanesManager.Instance.OnStopMoving();
            }
        }
    }

    /// <summary>
    /// Moves the player with the specified velocity.
    /// </summary>
    public void Move(Vector3 velocity, Vector3 position, float rtt = -1f)
    {
        // Remote opponents are teleported when their reported position is at least SNAP_DISTANCE
        // away and they are not in the hole; the given velocity is then applied from that point if
        // the ball is playing.
        float distance = Vector3.Distance(position, ballRigidbody.position);
        if (!(IsPlayerOrBot()) && !IsInHole && distance >= SNAP_DISTANCE)
        {
            this.MoveInstantly(position);
        }

        if (!this.IsPlaying)
        {
            return;
        }

        ballRigidbody.isKinematic = false;
        ballRigidbody.useGravity = true;
        ballRigidbody.velocity = velocity;
    }

    public void MoveInstantly(Vector3 position, bool forceStop = false)
    {
        // The trail is cleared first so no streak is drawn across the jump; MoveInstantly leaves
        // it off, and callers turn it back on through ResetTrails.
        DisableTrail();

        ballRigidbody.transform.position = position;
        StopMoving(forceStop);
    }

    public void SetStartPosition(int spawnPointIndex)
    {
        StartPositionID = spawnPointIndex;
        // Negative spawn indices fall back to the first spawn point.
        if (StartPositionID < 0)
            StartPositionID = 0; //if negative put 0
    }

    public void ResetLastHoleCompleted()
    {
        lastHoleCompleted = false;
    }

    public bool IsOpponent()
    {
        return playerType == PlayerTypes.Opponent;
    }

    public bool IsPlayer()
    {
        // A bot is never the local player, even when its playerType is Player.
        return playerType == PlayerTypes.Player && !IsBot();
    }

    public bool IsPlayerOrBot()
    {
        // True for the local player and for any ball with an active MonkeyAgent, including an
        // opponent object driven by a bot; these are the balls simulated here rather than fed from
        // the network.
        return playerType == PlayerTypes.Player || IsBot();
    }

    public bool IsBot()
    {
        return monkeyAgent != null && monkeyAgent.enabled == true;
    }

    public void MoveToSpawnPoint()
    {
        SpawnPoint startPoint = null;
        if (CurrentHole != null)
        {
            startPoint = CurrentHole.GetSpawnPoint(StartPositionID);
        }

        // Without a hole or spawn point the ball stays where it is.
        if (startPoint == null)
            return;

        ShadowManager.Enable();

        // Leaving the hole clears every state that would block a shot or a stop.
        hasReachHoleDelayed = false;
        isMagnetized = false;
        isInMovingArea = false;
        IsInHole = false;
        this.ballContainer.gameObject.SetActive(true);

        ballContainer.eulerAngles = Vector3.zero;

        // The ball's own collider is off during the downward ray from 100 units above the spawn
        // point, then the ball is set one radius above whatever GodRayMask surface was hit, or
        // above the spawn point itself if nothing was hit.
        SphereCollider collider = GetComponentInChildren<SphereCollider>();
        collider.enabled = false;

        var offsetFromHoleCenter = new Vector3(0, collider.radius, 0);
        var castOffsetFromHole = new Vector3(0, 100, 0);
        RaycastHit hitInfo;
        Ray ray = new Ray(startPoint.transform.position + castOffsetFromHole, Vector3.down);
        if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, GodRayMask, QueryTriggerInteraction.Ignore))
        {
            this.BallRigidbody.transform.position = hitInfo.point + offsetFromHoleCenter;
        }
        else
        {
            this.BallRigidbody.transform.position = startPoint.transform.position + offsetFromHoleCenter;
        }
        collider.enabled = true;

        BallRigidbody.velocity = Vector3.zero;

        SetupMyGfx();

        if (Spawned != null)
        {
            Spawned.Invoke(this.lastLookDirection);
        }

        // Only the local player's camera snaps to the new position; opponent balls instead refresh
        // their trail reference.
        if (IsPlayerOrBot())
        {
            if (IsPlayer())
            {
                CameraManager.Instance.GameCamera.CameraPosition.SnapInstantly = true;
                CameraManager.Instance.SetGameCameraState(CameraManager.GameplaycameraState.Gameplay);
            }
        }
        else
        {
            InitializePlayerTrail();
        }
        // Not forced, so the usual slope and area guards in StopMoving still apply at the spawn.
        StopMoving(false);
        // Trails are turned back on 0.01 s after the teleport rather than right away.
        Invoke("ResetTrails", 0.01f);
    }

    private void SetupMyGfx()
    {
        if (this.CurrentHole == null)
        {
            SetupAllGfx(false);
            return;
        }

        // The visible ball is drawn below the physics ball by the hole's CurrentLevelOffset.
        this.BallGfxTransform.position = this.ballRigidbody.transform.position + Vector3.down * this.CurrentHole.CurrentLevelOffset;

        // Another ball is shown only while it is on the same hole as the local player. When the
        // local player changes hole, it re-evaluates every other ball, clears their effects and
        // trails so nothing lingers from the old hole, and asks the stage to update hole graphics.
        if (!IsPlayer())
        {
            if (holeCounter == GameManager.Instance.ThePlayer.holeCounter)
            {
                SetupAllGfx(true);
            }
            else
            {
                SetupAllGfx(false);
            }
        }
        else
        {
            var players = GameManager.Instance.GetPlayers();
            for (int i = 0; i < players.Count; ++i)
            {
                var player = players[i];
                if (player == this || player == null)
                    continue;

                if (player.holeFx)
                    player.holeFx.Clear(true);

                if (player.trailRenderer)
                    player.trailRenderer.Clear();

                if (player.holeCounter == holeCounter)
                {
                    player.SetupAllGfx(true);
                }
                else
                {
                    player.SetupAllGfx(false);
                }
            }

            StageManager.Instance.SetupHolesGfx(this.CurrentHole.Id);
        }
    }

    private void SetupAllGfx(bool enabled)
    {
        // Also gates the hole effect in SetupHoleFx and OnReachHole, so hidden balls play no hole
        // effect.
        areEffectsEnabled = enabled;
        BallGfxTransform.gameObject.SetActive(enabled);

        if (enabled)
        {
            ShadowManager.Enable();
        }
        else
        {
            ShadowManager.Disable();
        }

        ballCollision.SetEffectsEnabled(enabled);
    }

    public void InitializePlayerTrail()
    {
        // Keeps the current trail if the container has none, for example before a cosmetic trail
        // is instantiated.
        var trailRendererFromContainer = trailsContainer.GetComponentInChildren<TrailRenderer>();
        if (trailRendererFromContainer != null)
        {
            trailRenderer = trailRendererFromContainer;
        }
    }

    private void ResetTrails()
    {
        // Trails are shown again only if the ball's graphics are visible, as set by
        // SetGraphicElementsEnabled.
        if (trailRenderer != null && isPlayerVisible)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = true;
            trailRenderer.gameObject.SetActive(true);
        }
    }

    private void DisableTrail()
    {
        if (trailRenderer != null)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = false;
            trailRenderer.gameObject.SetActive(false);
        }
    }

    public void DisableTrailForCollisions()
    {
        DisableTrail();
    }

    void UpdateSendMovement()
    {

    }

    #region holes
    public void OnReachHole(Hole fromHole = null)
    {
        // A caller may name the hole explicitly; otherwise the hole for the current counter is
        // used.
        var hole = CurrentHole;

        if (fromHole != null)
        {
            hole = fromHole;
        }

        if (this.BeginHoleReached != null)
        {
            this.BeginHoleReached.Invoke();
        }

        // The magnet is reset and ranking frozen until SetTotalScore reports the new score.
        holeMagnet.ResetMagnet();

        shouldntUpdateRank = true;
        this.lastHoleCompleted = true;

        if (ShadowManager != null)
            ShadowManager.Disable();

        if (!GameManager.Instance)
        {
            return;
        }

        // Match time is in milliseconds. Rush stores the absolute match time in seconds, while
        // standard play adds this hole's duration to a running total. For example, reaching the
        // hole at 95000 ms after starting it at 80000 ms adds 15 s.
        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
        {
            HoleInTime = (GameManager.Instance.GetMatchTime()) * 0.001f;
        }
        else if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
        {
            float holeTime = (GameManager.Instance.GetMatchTime() - matchTimeFromStartHole) * 0.001f;
            HoleInTime += holeTime;
        }

        if (IsPlayer())
        {
            GolfAnalytics.Instance.OnHoleReached();
        }

        Hole holeForEffect = null;

        // In rush, a ball not simulated here shows its effect on the previous hole.
        if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush && !IsPlayerOrBot())
        {
            holeForEffect = PrevHole;
        }
        else
        {
            holeForEffect = hole;
        }

        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingLuckyShot)
        {
            holeForEffect = null;
        }

        if (holeForEffect != null)
        {
            try
            {
                // Moves the pre-built hole effect onto the hole graphic, restarts its
                // auto-deactivation timer with the equipped effect's duration and plays it; any
                // failure just skips the effect.
                if (!Optimized && areEffectsEnabled && holeFx != null)
                {
                    var holeFxObject = holeFx.transform.parent.gameObject;
                    holeFx.transform.position = holeForEffect.GetHoleGfxTrans().position;
                    holeFxDeactivator.Init(equippedHoleEffects[0].OtherModel.duration);
                    holeFx.transform.parent.gameObject.SetActive(true);
                    holeFx.Play();
                }
            }
            catch (System.Exception)
            {

            }
        }

        playHoleReachSounds(holeForEffect);

        // The tutorial always shows the rush score flyer; otherwise a one-shot hole takes
        // precedence over the rush flyer. Standard play also shows the classic score flyer. Only
        // the local player schedules the aerial camera switch.
        if (IsPlayer())
        {
            if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingTutorial)
            {
                UIFlyersRequestsManager.Instance.RequestInGameFlyerShow<UIFlyerScoreRush>();
            }
            else if (this.shotsCount == 1)
            {
                UIFlyersRequestsManager.Instance.RequestInGameFlyerShow<UIFlyerHoleInOne>();
            }
            else if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
            {
                UIFlyersRequestsManager.Instance.RequestInGameFlyerShow<UIFlyerScoreRush>();
            }

            if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
                UIFlyersRequestsManager.Instance.RequestInGameFlyerShow<UIFlyerScoreClassic>();

            OnReachHoleDelayedCoroutine = StartCoroutine(OnReachHoleDelayed());
        }

        // The hole's score is the shot count for that hole, sent only when the last networked shot
        // was taken on this hole.
        if (IsPlayerOrBot() && hole != null)
        {
            //We want to send OnHoleCompleted only for the holes we actually Shot
            if (lastShootTakenHoleId == hole.Id)
            {
                currentPoints = shotsCount;
                OnHoleCompleted.Send(ID, currentPoints, hole.Id);
            }
        }

        // The ball is hidden and marked in the hole, which also blocks shots and rush rank updates
        // until it respawns or moves to the next spawn.
        this.IsInHole = true;
        this.DistanceFromGoal = float.PositiveInfinity;
        this.ballContainer.gameObject.SetActive(false);
        DisableTrail();
    }

    private IEnumerator OnReachHoleDelayed()
    {
        // Waits the configured delay, switches to the aerial camera, then clears its own handle so
        // later cancellation finds nothing to stop.
        yield return new WaitForSeconds(gameConstantsSO.GoToAirAfterHole_WaitTime);
        CameraManager.Instance.SetGameCameraState(CameraManager.GameplaycameraState.Aereal);

        if (OnReachHoleDelayedCoroutine != null)
        {
            StopCoroutine(OnReachHoleDelayedCoroutine);
            OnReachHoleDelayedCoroutine = null;
        }
    }

    public void UpdateHoleCounter()
    {
        // Starts the next hole. The shot count is reset and the hole start time recorded for
        // standard timing, so this must run before the first shot on the new hole.
        holeCounter++;
        ResetShotsCount();

        matchTimeFromStartHole = GameManager.Instance.GetMatchTime();

        if (this.EndHoleReached != null)
        {
            this.EndHoleReached.Invoke();
        }
    }

    public void SetIsInForceTrigger(bool isInTrigger)
    {
        // Inside a force trigger the ball is made dynamic so the trigger can push it, and
        // StopMoving refuses to freeze it while the flag is set. Leaving the trigger only clears
        // the flag.
        IsInForceTrigger = isInTrigger;
        if (IsInForceTrigger)
        {
            ballRigidbody.useGravity = true;
            ballRigidbody.isKinematic = false;
        }
    }

    public void SetIsMagnetized(bool magnetized)
    {
        // Same pattern as the force trigger: a magnetized ball is dynamic and cannot be stopped
        // until released.
        isMagnetized = magnetized;
        if (magnetized)
        {
            ballRigidbody.useGravity = true;
            ballRigidbody.isKinematic = false;
        }
    }

    public void SetIsInMovingObjArea(bool inMovingArea)
    {
        isInMovingArea = inMovingArea;
        if (inMovingArea)
        {
            ballRigidbody.useGravity = true;
            ballRigidbody.isKinematic = false;
        }
    }

    public void OnReachEndingHole()
    {
        // Opponents start following hole assignment at the ending hole.
        if (!IsPlayer() && StageManager.Instance != null)
        {
            StageManager.Instance.CurrentHoleAssigned += OnStageManager_CurrentHoleAssigned;
        }

        if (IsPlayerOrBot())
        {
            // Stops the ball and cancels the pending aerial camera switch for the local player.
            this.StopMoving();

            if (IsPlayer() && OnReachHoleDelayedCoroutine != null)
            {
                StopCoroutine(OnReachHoleDelayedCoroutine);
                OnReachHoleDelayedCoroutine = null;
            }
        }
    }

    public void SetTotalScore(int points)
    {
        TotalScore = points;
        // A new score lets rank updates resume after OnReachHole froze them.
        shouldntUpdateRank = false;

        if (this.ScoreChanged != null)
        {
            this.ScoreChanged.Invoke(TotalScore);
        }
    }
    #endregion

    #region shot
    public Vector3 CalculateShotSlope(Vector3 dir)
    {
        RaycastHit hit;

        float slopeAngle = 0;
        Vector3 inputDirection = dir;
        Vector3 ballPointOnGround = Vector3.zero;
        Vector3 ballPointFuture = Vector3.zero;

        //test if we are rolling on the slope
        if (Physics.Raycast(ballRigidbody.position, Vector3.down, out hit, 0.5f))
        {
            var normalSlopeAngle = Vector3.Angle(Vector3.up, hit.normal);
            slopeAngle = normalSlopeAngle;
            ballPointOnGround = hit.point;
        }

        // if we are in slope 
        var lookAheadDistance = ShotAngleCalcDistance;
        // On a slope the shot direction is bent to follow the surface. Ground is sampled
        // ShotAngleCalcDistance ahead, downward, or upward if nothing is below, and the new
        // direction runs from the current ground point to that point. For example, with ground
        // under the ball at (0,0,0) and 0.1 ahead at (0.1,-0.02,0), the direction becomes that
        // vector normalized. A zero vector means no sample was found, and the input direction is
        // kept.
        if (slopeAngle > 0)
        {
            if (Physics.Raycast(ballRigidbody.position + dir * lookAheadDistance, Vector3.down, out hit, 1f))
            {
                ballPointFuture = hit.point;
            }
            //if we didnt hit ground, maybe we are hitting the ceiling
            else if (Physics.Raycast(ballRigidbody.position + dir * lookAheadDistance, Vector3.up, out hit, 1f))
            {
                ballPointFuture = hit.point;
            }

            //draw ray on new input direction

            if (ballPointFuture != Vector3.zero)
            {
                inputDirection = (ballPointFuture - ballPointOnGround).normalized;
                Debug.DrawLine(ballPointOnGround, ballPointFuture, Color.blue);
            }
        }

        return inputDirection;
    }


    /// <summary>
    /// Determines whether this instance can shoot.
    /// </summary>
    public bool CanShoot()
    {
        if (GameManager.Instance)
        {
            // Local player shots also need input enabled and no countdown running.
            return !IsRespawning && !IsMoving() && !IsInHole && !this.IsMagnetized && !IsInForceTrigger && !isInMovingArea
            && !GameManager.Instance.IsInCountDown && InputsManager.Instance.IsInputEnable;
        }
        else
        {
            return !IsRespawning && !IsMoving() && !IsInHole && !this.IsMagnetized && !IsInForceTrigger && !isInMovingArea;
        }

    }

    /// <summary>
    /// Determines whether this bot instance can shoot.
    /// </summary>
    public bool BotCanShoot()
    {
        if (GameManager.Instance)
        {
            // Bots skip the input check but cannot shoot after the sudden death timer has ended.
            return !IsRespawning && !IsMoving() && !IsInHole && !this.IsMagnetized && !IsInForceTrigger && !isInMovingArea
            && !GameManager.Instance.IsInCountDown && !GameManager.Instance.SuddenDeathTimerEnded;
        }
        else
        {
            return !IsRespawning && !IsMoving() && !IsInHole && !this.IsMagnetized && !IsInForceTrigger && !isInMovingArea;
        }
    }

    /// <summary>
    /// Shoot with the specified power and direction.
    /// </summary>
    public void OnShoot(float shotPower, Vector3 shotDirection)
    {
        if (this.Shot != null)
        {
            this.Shot.Invoke();
        }

        playShotSound(shotPower);

        if (CameraManager.Instance)
        {
            lastLookDirection = CameraManager.Instance.CameraContainer.forward;
        }

        this.startShootTime = Time.time;

        // On grass the slope-adjusted direction is used: for the player it is written back into
        // the input so the accuracy step reads it, and for a bot it replaces the parameter. Off
        // grass the player's input direction is set from the parameter, and the ball gets spin
        // from the cross product of the averaged shot and ball forward with up, scaled by shot
        // power.
        if (IsOnGrass)
        {
            if (IsPlayer())
            {
                InputsManager.Instance.InputBall.CurrentDirection = CalculateShotSlope(shotDirection);
            }
            else if (IsBot())
            {
                shotDirection = CalculateShotSlope(shotDirection);
            }
        }
        else
        {
            if (IsPlayer())
            {
                //only for the player
                InputsManager.Instance.InputBall.CurrentDirection = shotDirection;
                ballPhysics.AngularVelocity = Vector3.Cross((shotDirection + ballRigidbody.transform.forward).normalized * 10f, Vector3.up) * shotPower;
            }
        }

        // Each shot also releases the ball from magnets and moving areas.
        shotsCount++;
        isMagnetized = false;
        isInMovingArea = false;

        Vector3 velocity = Vector3.zero;

        // Bots use the given power and direction directly; the local player reads power and
        // direction from the input and passes the direction through accuracy randomization and
        // hole aim assist.
        if (IsBot())
        {
            velocity = GetInitialVelocity(shotPower, shotDirection);
        }
        else if (IsPlayer())
        {
            float power = InputsManager.Instance.InputBall.CurrentShootPower;
            Vector3 resultDirection = ComputeDirectionBasedOnAccuracy(InputsManager.Instance.InputBall.CurrentDirection);
            velocity = GetInitialVelocity(power, resultDirection);
        }

        Vector3 angularVelocity = Vector3.zero;

        ballRigidbody.isKinematic = false;
        ballRigidbody.useGravity = true;
        ballRigidbody.velocity = velocity;
        ballRigidbody.AddTorque(angularVelocity, ForceMode.VelocityChange);

        ResetTrails();

        // The position right after launch is the respawn point used for out-of-bounds recovery.
        lastSavedPos = BallRigidbody.transform.position;

        if (IsPlayer() && GolfAnalytics.Instance)
        {
            GolfAnalytics.Instance.OnMatchShot();
        }

        if (GolfNetworkManager.Instance)
        {
            if (IsPlayer())
            {
                CameraPlanesManager.Instance.OnShotTaken();
            }

            // The launch position and velocity are broadcast so remote copies can replay the shot
            // through OnShootFromNetwork; the hole id is recorded only in this networked case.
            OnShotTaken.Send(this.ID, BallRigidbody.transform.position, velocity);

            if (this.CurrentHole != null)
            {
                lastShootTakenHoleId = this.CurrentHole.Id;
            }
        }
    }

    private Vector3 ComputeDirectionBasedOnAccuracy(Vector3 currentDirection)
    {
        Hole hole;
        if (CurrentHole != null)
        {
            hole = CurrentHole;
        }
        else
        {
            // Outside a managed stage any hole in the scene is used; with none the direction is
            // returned unchanged.
            hole = FindObjectOfType<Hole>();
            if (hole == null)
            {
                return currentDirection;
            }
        }

        bool isRush = false;
        bool isClassic = false;
        if (GameManager.Instance)
        {
            isRush = GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush;
            isClassic = GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard;
        }

        if (GameManager.Instance)
        {
            if (isRush || isClassic)
            {
                string message = string.Empty;

                int playerLevel = 0;
                if (GameManager.Instance != null)
                {
                    playerLevel = PlayerData.Instance.ActivityDetails.Level;
                }

                int minPlayerLevel = ConfigurationManager.Instance.AccuracyConfigurationHandler.MinPlayerLevel;
                // Above the configured player level, rush and standard shots get a random angular
                // error. Its size is drawn from the tier's range, scaled by the club's malus, and
                // given a random sign, since Range(0, 2) yields 0 or 1, each half the time. The
                // direction is then rotated about world up by that many degrees.
                if (playerLevel >= minPlayerLevel)
                {
                    var tierConfig = ConfigurationManager.Instance.TiersConfigs.GetTierConfig(GameManager.Instance.CurrentSelectedTierId);

                    // The tier's scroll index is zero-based, while the accuracy table is read by a
                    // one-based level.
                    var rushLevel = tierConfig.ScrollIdx + 1;
                    var levelMultiplier = ConfigurationManager.Instance.AccuracyConfigurationHandler.GetAccuracyFeatureByTier(rushLevel);

                    float value = UnityEngine.Random.Range(levelMultiplier.RandomMin, levelMultiplier.RandomMax);

                    var accuracyConfig = PlayerClubStatHandler.AccuracyConfig;
                    float clubMalus = accuracyConfig.Malus;
                    value *= clubMalus;

                    int leftOrRigth = UnityEngine.Random.Range(0, 2);

                    if (leftOrRigth == 0)
                    {
                        value *= -1;
                    }

                    currentDirection = Quaternion.AngleAxis(value, Vector3.up) * currentDirection;
                }
            }
        }

        var holePos = hole.GetHolePos();
        // The hole is flattened to the ball's height so distances and angles are horizontal.
        holePos.y = ballRigidbody.position.y;

        var dirToHole = holePos - ballRigidbody.transform.position;
        // No aim assist when the ball is already within TooCloseToHelpDistance.
        if (dirToHole.magnitude <= gameConstantsSO.TooCloseToHelpDistance)
        {
            return currentDirection;
        }

        RaycastHit hit;
        // Aim assist applies only if a 40 unit ray along the shot hits a collider tagged
        // HoleMagnet.
        if (Physics.Raycast(ballRigidbody.transform.position, currentDirection, out hit, 40f, AccuracyRayCastLayerMask))
        {
            if (GameUtils.GetTag(hit.collider) == "HoleMagnet")
            {
                var shootAngle = Vector3.Angle(currentDirection, dirToHole.normalized);

                // Rotating the hole direction 90 degrees toward its opposite gives a horizontal
                // perpendicular, used to mark the two hole edges 0.12 units, half of 0.24, on
                // either side of the centre.
                var t = Vector3.RotateTowards(dirToHole.normalized, -dirToHole.normalized, 90 * Mathf.Deg2Rad, 2);
                var holeSize = 0.24f;
                var holeRight = holePos + t * (holeSize / 2);
                var holeLeft = holePos - t * (holeSize / 2);

                var leftDir = (holeLeft - ballRigidbody.transform.position).normalized;
                var rightDir = (holeRight - ballRigidbody.transform.position).normalized;

                var leftAngle = Vector3.Angle(leftDir, currentDirection);
                var rightAngle = Vector3.Angle(rightDir, currentDirection);

                // An edge side is chosen when the shot is angularly closer to that edge than to
                // the hole centre. If both or neither are closer, no single side can be nudged.
                bool isLeft = (leftAngle - shootAngle < 0);
                bool isRight = (rightAngle - shootAngle < 0);
                if (isLeft == isRight)
                {
                    return currentDirection; //cant help
                }

                Vector3 tappingDir = isLeft ? leftDir : rightDir;
                float lowerAngleToRemedy = isLeft ? Vector3.Angle(leftDir, dirToHole) : Vector3.Angle(rightDir, dirToHole);

                float degreePerLevel = gameConstantsSO.DegreePerLevel;
                float clubMultiplier = PlayerClubStatHandler.AccuracyConfig.Value;
                float maxValueRequested = degreePerLevel * clubMultiplier;

                // The allowed correction is DegreePerLevel times the club accuracy value. If the
                // gap from edge to centre exceeds the trigger angle and the allowance cannot cover
                // it, no help is given.
                if ((lowerAngleToRemedy > gameConstantsSO.MinimumHelpingAngleTrigger) && maxValueRequested <= lowerAngleToRemedy)
                {
                    return currentDirection;
                }

                // A random angle between the edge gap and the allowance rotates the shot toward
                // the chosen edge. RotateTowards stops at the edge direction, so the shot never
                // turns past it.
                var randomValue = UnityEngine.Random.Range(lowerAngleToRemedy, maxValueRequested);

                var radAngle = randomValue * Mathf.PI / 180;

                return Vector3.RotateTowards(currentDirection, tappingDir, radAngle, 2).normalized;
            }
        }

        return currentDirection;

    }

    public Vector3 GetInitialVelocity(float shotPower, Vector3 direction)
    {
        float powerAmplitude = PlayerClubStatHandler.PowerConfig.Amplitude;
        AnimationCurve curve = PlayerClubStatHandler.PowerConfig.AnimationCurve;
        // Speed is shot power plus the club curve's value at that power times the amplitude, all
        // times PowMultiplier. For example, power 0.5, curve value 0.2 and amplitude 10 give (0.5
        // + 2) * 34.2 = 85.5 along the direction.
        var eval = curve.Evaluate(shotPower);

        float computedPowerWithCurveFactor = eval * powerAmplitude;
        Vector3 forwardDir = direction * (shotPower + computedPowerWithCurveFactor) * this.PowMultiplier;

        // On sand the vertical part is dropped, and the horizontal part, keeping its length, is
        // rotated by ShootAngleOnSand about the horizontal side axis. It is then scaled by the
        // club's parabolic power curve at the shot power.
        if (IsOnSand)
        {
            var sideVec = Vector3.Cross(forwardDir, Vector3.up);
            var upWithRightAxis = Vector3.Cross(Vector3.up, sideVec);
            forwardDir = Quaternion.AngleAxis(gameConstantsSO.ShootAngleOnSand, sideVec) * upWithRightAxis;
            forwardDir *= PlayerClubStatHandler.ParabolicPowerConfig.AnimationCurve.Evaluate(shotPower);
        }

        return forwardDir;
    }

    public void OnShootFromNetwork(Vector3 velocity, Vector3 position, float rtt = -1f)
    {
        // The count rises even for a ball that is no longer playing, so shot totals match the
        // sender's.
        shotsCount++;

        if (!this.IsPlaying)
        {
            return;
        }

        // Trigger detection is updated before the ball is teleported to the sender's launch
        // position, then the sender's velocity is applied.
        ballCollision.UpdateTriggerDetectionCycle();
        this.ballRigidbody.transform.position = position;
        if (this.Shot != null)
        {
            this.Shot.Invoke();
        }

        this.isMagnetized = false;
        this.isInMovingArea = false;

        ballRigidbody.isKinematic = false;
        ballRigidbody.useGravity = true;
        ballRigidbody.velocity = velocity;
        ResetTrails();
        ballRigidbody.AddTorque(Vector3.zero, ForceMode.VelocityChange);
    }

    public void ResetShotsCount()
    {
        shotsCount = 0;
    }

#endregion
    public bool RecentlyShot()
    {
        // True for 0.09 s after the last local shot.
        if (Time.time - startShootTime < 0.09f)
        {
            return true;
        }

        return false;
    }

    public void OnQuit()
    {
        this.BallPowerHandler.OnGameEnded();
        this.CheckBallStuck.enabled = false;

        if (this.respawnRoutine != null)
        {
            StopCoroutine(this.respawnRoutine);
            this.respawnRoutine = null;
        }
    }

    public void OnGameEnded()
    {
        this.BallPowerHandler.OnGameEnded();
        this.CheckBallStuck.enabled = false;
    }

    public void OverrideTerrainBehaviour()
    {
        this.ballCollision.OverrideTerrainBehaviour();
    }

    /// <summary>
    /// Respawns at last shoot point.
    /// </summary>
    public void RespawnToLastShootPointDelayed(float delay = 0f)
    {
        // A call with no delay while an earlier delayed respawn is still waiting restarts it
        // immediately. Otherwise calls are ignored during a respawn, and only balls simulated here
        // respawn.
        if (this.respawnRoutine != null && this.WaitingToRespawn && IsPlayerOrBot() && delay <= 0f)
        {
            StopCoroutine(this.respawnRoutine);
            this.respawnRoutine = StartCoroutine(RespawnCoroutine(delay));
            return;
        }

        if (IsRespawning)
        {
            return;
        }

        if (IsPlayerOrBot())
        {
            this.respawnRoutine = StartCoroutine(RespawnCoroutine(delay));
        }
    }

    private IEnumerator RespawnCoroutine(float delay = 0f)
    {
        IsRespawning = true;
        this.WaitingToRespawn = true;

        float t = 0;
        // The delay is counted with frame time, so it follows Time.timeScale.
        while (t < delay)
        {
            t += Time.deltaTime;
            yield return null;
        }
        WaitingToRespawn = false;

        if (this.IsPlayer())
        {
            // The local player hears a sound and the screen turns white instantly;
            // RespawnToPosition fades it back out.
            playRespawnSound();

            if (UIManager.Instance.Fader != null)
            {
                UIManager.Instance.Fader.FadeIn(0f, Color.white);
            }
        }

        // IsRespawning stays true until one frame after the move, which also lets StopMoving
        // freeze the ball on a slope that would otherwise keep it rolling.
        this.RespawnToPosition(this.lastSavedPos);
        yield return new WaitForEndOfFrame();

        this.IsRespawning = false;
        this.respawnRoutine = null;
    }

    /// <summary>
    /// Respawns to a global position.
    /// </summary>
    public void RespawnToPosition(Vector3 position)
    {
        this.WaitingToRespawn = false;
        DisableTrail();

        if (IsPlayerOrBot())
        {
            // Force trigger, magnet and moving area flags are cleared before the stop, so those
            // guards in StopMoving cannot block it. No ground snap is done, so the ball keeps the
            // exact saved position.
            SetIsInForceTrigger(false);
            this.ballRigidbody.transform.position = position;
            IsInHole = false;

            ballContainer.gameObject.SetActive(true);
            ballContainer.eulerAngles = Vector3.zero;

            isMagnetized = false;
            isInMovingArea = false;
            StopMoving(false, false);

            if (IsPlayer())
            {
                CameraManager.Instance.GameCamera.CameraPosition.SnapInstantly = true;

                if (UIManager.Instance.Fader != null)
                {
                    UIManager.Instance.Fader.FadeOut(0.5f, Color.white);
                }
            }
        }

        ResetTrails();

        // Listeners receive the last look direction as on a normal spawn.
        if (Spawned != null)
        {
            Spawned.Invoke(this.lastLookDirection);
        }
    }

    public void RespawnToLastShootPoint()
    {
        // Unlike the delayed path, this respawns at once and does not set IsRespawning, so
        // StopMoving's slope guard still applies.
        if (UIManager.Instance.Fader != null)
        {
            UIManager.Instance.Fader.FadeIn(0f, Color.white);
        }
        if (IsPlayerOrBot())
        {
            this.RespawnToPosition(this.lastSavedPos);
        }

        DisableTrail();
    }

    private void SetupClubInfoForTerrain()
    {
        TerrainType collidingTerrainType = TerrainType.Grass;
        // Terrain defaults to grass and becomes sand or ice only through trigger mesh colliders
        // within 0.1 units whose tag contains that word; ice wins when both are found, since it is
        // checked later.
        Collider[] colliders = Physics.OverlapSphere(this.ballRigidbody.position, 0.1f);

        for (int i = 0; i < colliders.Length; i++)
        {
            var meshCollider = colliders[i].GetComponent<MeshCollider>();
            if (meshCollider == null)
            {
                continue;
            }

            if (meshCollider.isTrigger)
            {
                if (GameUtils.GetTag(meshCollider).Contains("Sand"))
                {
                    collidingTerrainType = TerrainType.Sand;
                }
                if (GameUtils.GetTag(meshCollider).Contains("Ice"))
                {
                    collidingTerrainType = TerrainType.Ice;
                }
            }
        }

        if (IsPlayer())
        {
            UIManager.Instance.Get<UIIngame>().SetupClubInfo(collidingTerrainType);
        }

    }

    public void SetGraphicElementsEnabled(bool isEnabled)
    {
        this.BallMesh.enabled = isEnabled;

        ResetTrails();

        this.uiObjects.gameObject.SetActive(isEnabled);

        // Visibility gates later ResetTrails calls, so hidden balls do not get their trails back.
        this.isPlayerVisible = isEnabled;

        this.ballCollision.DisableAllVfxs();
    }

    /// <summary>
    /// Returns the rank of this player instance.
    /// </summary>
    public int GetCurrentRank()
    {
        return CurrentRank;
    }

    public float GetDistanceFromCurrentHole()
    {
        // Returns zero when no hole or rigidbody exists, which is the same value as being on the
        // hole.
        if (CurrentHole == null || BallRigidbody == null)
        {
            return 0f;
        }

        var holePos = CurrentHole.GetHolePos();

        float distanceFromHole = Vector3.Distance(this.BallRigidbody.transform.position, holePos);
        return distanceFromHole;
    }

    public void ComputeDistanceOnCurrentGraph()
    {
        if (CurrentHole == null)
        {
            return;
        }

        if (BallRigidbody == null)
        {
            return;
        }

        var graph = CurrentHole.graph;
        if (graph == null)
        {
            return;
        }

        this.PositionOnGraph = BallRigidbody.transform.position;

        // Try to figure out in which triange is the PlayerBall,
        // Use simple center of triangle measurement
        List<POI> nodes = graph.Graph.Nodes;
        POI start = null;
        int len = nodes.Count;
        float minDist = float.MaxValue;
        // The graph node nearest to the ball, excluding the goal, becomes the path start; the
        // shortest path to the goal is delivered to ActOnPathOnStop.
        for (int i = 0; i < len; i++)
        {
            float distance = Vector3.Distance(nodes[i].Position, this.PositionOnGraph);
            if (nodes[i].Type != POI.NodeType.Goal && distance < minDist)
            {
                minDist = distance;
                start = nodes[i];
            }
        }

        // Now calculate the shortest path
        graph.Graph.Dijkstra(start, graph.Goal, ActOnPathOnStop);
    }

    void ActOnPathOnStop(List<POI> path)
    {
        // Figure out the correct distance from player ball to goal by using
        // the path returned

        POI start;
        POI end;
        // A one-node path means the start node is the goal side of the path, so start and end are
        // the same node.
        if (path.Count > 1)
        {
            start = path[0];
            end = path[1];
        }
        else
        {
            // Special case where startNode = endNode
            start = end = path[0];
        }
        Vector3 edge0 = start.Position;
        Vector3 edge1 = end.Position;
        edge0.y = edge1.y;
        Vector3 pos = this.PositionOnGraph;
        pos.y = edge1.y;

        // Distance is the horizontal gap from the ball to the next node on the path plus that
        // node's stored distance to the goal. For example, a ball 5 units from the next node,
        // which is 10 from the goal, yields 15.
        this.DistanceFromGoal = (pos - edge1).magnitude + end.DistanceFromGoal;
    }

    /// <summary>
    /// Sets the current rank of this player instance.
    /// </summary>
    public void SetRank(int rank)
    {
        CurrentRank = rank;

        if (RankChanged != null)
        {
            RankChanged.Invoke(rank);
        }
    }

    /// <summary>
    /// Updates the ranking of this player instance.
    /// </summary>
    public void UpdateRanking()
    {
        if (GameManager.Instance.RankManager == null)
        {
            return;
        }

        if (this.CurrentHole == null)
        {
            return;
        }

        // Recomputes the graph distance every 0.2 s per ball; only the local player's ball asks
        // the rank manager to re-rank everyone.
        updateRankTimer -= Time.deltaTime;
        if (updateRankTimer <= 0)
        {
            updateRankTimer = 0.2f;
            ComputeDistanceOnCurrentGraph();

            if (IsPlayer())
            {
                GameManager.Instance.RankManager.UpdateUsersRank();
            }
        }
    }

    public void EnableBotAI(golf.ownership_info.level_type botLevel, int matchId, int holeId, int recordId)
    {
        this.monkeyAgent.enabled = true;
        this.monkeyAgent.Mode = MonkeyMode.Playing;
        // Bot levels are clamped to 1 through 4 before being given to the agent, so 0 becomes 1
        // and 7 becomes 4.
        var type = Mathf.Clamp((int)botLevel, 1, 4);
        this.monkeyAgent.Type = (golf.ownership_info.level_type)type;
        // The agent is told which record and hole it now owns.
        this.monkeyAgent.OnChangeOwnershipReceived(recordId, holeId);
    }

    public void DisableBotAI()
    {
        this.monkeyAgent.enabled = false;
    }

    public void ResetForMonkeys()
    {
        if (GameManager.Instance)
        {
            // Clears motion and special-area state for the bot without changing position.
            BallRigidbody.velocity = Vector3.zero;
            ballPhysics.AngularVelocity = Vector3.zero;
            isMagnetized = false;
            isInMovingArea = false;
        }
    }

    public void SimulateFuturePosition(int allMiniminizedTimer)
    {
        // Balls already in the hole are not simulated forward.
        if (IsInHole == true)
        {
            return;
        }
        this.monkeyAgent.SimulateFuturePosition(allMiniminizedTimer);
    }

    public bool Optimized { get; set; }

    public void OptimizeForEditor()
    {
        // Optimized also stops hole effects from being created or played.
        Optimized = true;
        this.BallMesh.enabled = true;
        DisableTrail();
        GetComponent<CharacterCustomizationHandler>().enabled = false;
        transform.Find("ShotCursorArrow").gameObject.SetActive(false);
        transform.Find("ShotTrajectoryHandler").gameObject.SetActive(false);
        this.uiObjects.gameObject.SetActive(false);
    }

    private void playShotSound(float shotPower)
    {
        if (AudioRequestsManager.Instance != null)
        {
            // Other balls' shots play at 60% volume. Power below 0.4 picks the green clip, 0.4 up
            // to 0.8 yellow, and 0.8 to 1 red, so 0.85 plays hit_red. Any sand shot uses the sand
            // clip, and power above 1 keeps the default green clip.
            float volumeFactor = IsPlayer() ? 1 : 0.6f;
            string clipName = "hit_green";

            //Sand soundEffect
            if (IsOnSand)
            {
                clipName = "sand_hit";
            }
            else
            {
                //GolfBall soundEffect
                if (shotPower < 0.4f)
                {
                    clipName = "hit_green";
                }
                else if (shotPower >= 0.4f && shotPower < 0.8f)
                {
                    clipName = "hit_yellow";
                }
                else if (shotPower >= 0.8f && shotPower <= 1f)
                {
                    clipName = "hit_red";
                }
            }

            AudioRequestsManager.Instance.Request3DSound(this.BallGfxTransform, clipName, 0f, 1f, volumeFactor);
        }
    }

    private void playHoleReachSounds(Hole HoleforEffect)
    {
        // The local player hears a non-positional sound; other balls play a 3D sound at the hole
        // graphic, and only when a hole was given.
        float volumeFactor = IsPlayer() ? 0.9f : 1f;

        if (GameAudioManager.Instance && IsPlayer())
        {
            if (ShotsCount == 1)
            {
                GameAudioManager.Instance.PlaySound("hole_in_one", false);
            }
            else
            {
                GameAudioManager.Instance.PlaySound("hole_in", volumeFactor);
            }
        }

        if (!IsPlayer() && AudioRequestsManager.Instance != null && HoleforEffect != null)
        {
            if (ShotsCount == 1)
            {
                AudioRequestsManager.Instance.Request3DSound(HoleforEffect.GetHoleGfxTrans(), "hole_in_one", 0f, 1f, volumeFactor);
            }
            else
            {
                AudioRequestsManager.Instance.Request3DSound(HoleforEffect.GetHoleGfxTrans(), "hole_in", 0f, 1f, volumeFactor);
            }
        }
    }

    private void playRespawnSound()
    {
        if (GameAudioManager.Instance)
        {
            GameAudioManager.Instance.PlaySound("outbound", 0.25f);
        }
    }
}
