/*
 * Drives a bot golf ball through a finite state machine in one of three modes: Learning explores a
 * hole and stores kept shots as a new record, Testing replays a record while measuring how far the
 * ball drifts from it, and Playing replays a record with human-like reaction delays. Each mode has
 * one action state that fires a shot and then switches to StateWait. The player's Stopped event
 * switches back to the action state. Start waits for all holes to load before Init picks the
 * state, resolves the hole and brain, and subscribes to the player's events. The action states,
 * the path search and the ray helpers share fields such as shotIndex, pathResults and the last*
 * shot values.
 */
using golf;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A Stopped event from the player switches back to the action state unless the ball is in the
/// hole. Disable parks the agent in StateWait.
/// </summary>
public class MonkeyAgent : FSM
{
    #region FSMStates
    /// <summary>
    /// Shared by Testing and Playing. OnStateEnter sets a countdown through ComputeTime. When it
    /// expires, the update fires the recorded shot at shotIndex, or, once the record's original
    /// shots are used up, a direct shot at the hole.
    /// </summary>
    private abstract class StateAction : FSMState<MonkeyAgent>
    {
        /// <summary>
        /// Seconds left before the next shot may fire.
        /// </summary>
        protected float time;
        public StateAction(MonkeyAgent owner) : base(owner) { }
        protected abstract void ComputeTime();
        /// <summary>
        /// Returning true skips shooting for this frame, either because a dependency is missing or
        /// because the player refuses a bot shot. The countdown still runs in those frames.
        /// </summary>
        protected virtual bool ChecksToExitUpdate()
        {
            if (owner == null) { return true; }
            if (owner.player == null) { return true; }
            if (owner.Record == null) { return true; }
            if (owner.hole == null) { return true; }
            if (owner.movingElementTriggers == null) { return true; }
            if (!owner.player.BotCanShoot())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Testing uses this hook to judge the agent and SaveSurvivalShot to append the extra shots
        /// it fires. Both do nothing by default.
        /// </summary>
        protected virtual void ChecksToDiscardFromTesting() { }
        protected virtual void SaveSurvivalShot(Vector3 dir, float force) { }
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // ComputeTime reads the record, so with no record the countdown is left unchanged.
            if (owner.Record == null) { return; }
            ComputeTime();
        }
        public override void OnStateUpdate()
        {
            bool exitUpdate = ChecksToExitUpdate();
            // The countdown drops before the exit check, so a delay keeps elapsing in blocked
            // frames. The shot fires on the first unblocked frame after it reaches zero.
            time -= Time.deltaTime;
            if (exitUpdate || owner.Record == null) { return; }
            if (time <= 0)
            {
                // shotIndex counts fired shots. With 4 original shots, indices 0 to 3 replay the
                // record, and index 4 or more means it is exhausted.
                int recordLength = owner.Record.Path.OriginalShotsCount;
                if (owner.shotIndex >= recordLength)
                {
                    // This call does not end the update, so the direct shot below still fires
                    // after Testing has judged the agent.
                    ChecksToDiscardFromTesting();

                    if (owner.hole.RepeatLastShotForMonkeys)
                    {
                        // Rewinding to the last recorded index returns without shooting or
                        // changing state. The countdown is still at or below zero, so the next
                        // update takes the replay branch and repeats the last recorded shot.
                        owner.shotIndex = recordLength - 1;
                        return;
                    }

                    Vector3 dir = owner.GetPlanarDistanceFromHoleVector();
                    Vector3 dirNormalized = dir.normalized;
                    float holeDistance = dir.magnitude;

                    // Power for a direct shot uses club index 0 and the planar distance. It is
                    // then clamped into the brain's force range.
                    float force = GameConstants.Instance.GameConstantsSOForMonkeys.EvaluatePowerByDistance(0, dir.magnitude);
                    force = Mathf.Clamp(force, owner.Brain.MinForce, owner.Brain.MaxForce);

                    // Testing saves the survival shot before OnShoot, so the stored position is
                    // where the ball sits before it is hit.
                    SaveSurvivalShot(dirNormalized, force);
                    owner.player.OnShoot(force, dirNormalized);

                    owner.shotIndex++;
                }
                else
                {
                    MonkeyShot shot = owner.Record.Path.GetShotByIndex(owner.shotIndex);
                    // A recorded shot taken inside a moving-element trigger waits until the
                    // obstacles look as they did when it was recorded. Each return below leaves
                    // the state unchanged, so the check repeats every frame until it passes.
                    if (owner.movingElementTriggers.Count > 0 && shot.MovingElementTriggerData != null)
                    {
                        if (shot.MovingElementTriggerData.MovingObstacleDataArray != null && shot.MovingElementTriggerData.MovingObstacleDataArray.Length > 0)
                        {
                            MonkeyMovingObstacleData[] temp = shot.MovingElementTriggerData.MovingObstacleDataArray;
                            MovingElementTrigger trigger = owner.movingElementTriggers.Find(x => x.Id == shot.MovingElementTriggerData.TriggerId);
                            if (trigger == null)
                            {
                                // If no current trigger has the recorded id, the shot is held
                                // back.
                                return;
                            }
                            MonkeyMovingObstacleData[] data = trigger.GetMovingCubeDataArray();
                            float threshold = trigger.ObstaclesThreshold;
                            bool check = true;
                            for (int i = 0; i < data.Length; i++)
                            {
                                MonkeyMovingObstacleData d = data[i];
                                // Only the first recorded obstacle is compared, and only against
                                // live entries with the same id. If no entry matches, check stays
                                // true and the shot fires.
                                if (d.Id == temp[0].Id)
                                {
                                    check &= d.Direction == temp[0].Direction;
                                    // Both cursor bounds are exclusive. With a recorded cursor of
                                    // 0.4 and a threshold of 0.05, the live cursor must lie
                                    // strictly between 0.35 and 0.45.
                                    check &= d.AnimationCursor > temp[0].AnimationCursor - threshold;
                                    check &= d.AnimationCursor < temp[0].AnimationCursor + threshold;
                                }
                            }
                            if (!check)
                            {
                                return;
                            }
                        }



                    }

                    Vector3 realPosition = shot.Position;
                    if (owner.SnapPositionOnShoot)
                        owner.player.MoveInstantly(realPosition, false);

                    // The error is the gap between the ball's current position, taken after the
                    // optional snap, and the recorded start position. It is summed over every
                    // replayed shot, and Testing compares that sum with the brain's allowed
                    // maximum.
                    Vector3 temporaryDistanceFromHole = owner.player.BallRigidbody.transform.position;
                    float distanceError = Vector3.Distance(temporaryDistanceFromHole, realPosition);
                    owner.totalDistanceError += distanceError;

                    float force = shot.Force;
                    owner.player.OnShoot(force, shot.Direction);

                    owner.shotIndex++;
                }

                // After any shot the agent idles until the player reports that the ball has
                // stopped.
                owner.SwitchState(owner.stateWait);
            }
        }
    }

    /// <summary>
    /// Distance is the hit distance scaled to 0..1 of the brain's ray range, and 1 when nothing is
    /// hit. AngleFromHole is the angle in degrees between the ray and the path direction.
    /// </summary>
    private struct RaycastData
    {
        public Ray Ray;
        public float Distance;
        public float AngleFromHole;

        public RaycastData(Ray ray, float distance, float angleFromHole)
        {
            Ray = ray;
            Distance = distance;
            AngleFromHole = angleFromHole;
        }
    }

    /// <summary>
    /// Explores the hole. Each shot either aims straight at a visible hole or follows the graph
    /// path with a random force. The shot is then judged in ActOnPathOnStop once the ball stops.
    /// </summary>
    private class StateActionLearning : FSMState<MonkeyAgent>
    {
        private bool firstTimeEnter = true;
        public StateActionLearning(MonkeyAgent owner) : base(owner) { }
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            if (firstTimeEnter)
            {
                // Only the first entry starts a path search here, with ActOnPathOnShoot as the
                // callback. Later searches start from OnPlayerStopped with ActOnPathOnStop.
                owner.ParallelComputePathResults(owner.ActOnPathOnShoot);
                firstTimeEnter = false;
            }
        }
        public override void OnStateUpdate()
        {
            base.OnStateUpdate();
            // Nothing happens until the ball has no velocity at all and the path callback has set
            // IsPathComputed for the current position.
            if (owner.player.BallRigidbody.velocity.magnitude > 0)
            {
                return;
            }

            if (!owner.pathResults.IsPathComputed)
            {
                return;
            }

            if (owner.isInHole)
            {
                owner.gameObject.SetActive(false);
            }
            // An unkept shot is undone by putting the ball back, motionless, at the position it
            // was fired from. The next attempt then starts from the same place.
            if (!owner.shotWasProductive)
            {
                owner.player.BallRigidbody.velocity = Vector3.zero;
                owner.player.BallRigidbody.angularVelocity = Vector3.zero;
                owner.player.BallRigidbody.transform.position = owner.lastPosition;
            }

            MonkeyBrain brain = owner.Brain;
            // ClubPower is 1-based, and the power curve takes a 0-based club index.
            int powerClubStat = owner.Brain.ClubPower - 1;
            // Cleared so that a shot taken outside any moving-element trigger is stored with null
            // obstacle data.
            owner.movingObstacleDataArray = null;
            Vector3 direction;
            float force;
            if (owner.CanSeeHole() && !owner.player.IsOnSand)
            {
                Vector3 distance = owner.GetPlanarDistanceFromHoleVector();
                direction = distance.normalized;
                force = GameConstants.Instance.GameConstantsSOForMonkeys.EvaluatePowerByDistance(powerClubStat, distance.magnitude);
                // Unlike the replay branch, this force is clamped to 0..1 rather than to the
                // brain's force range.
                force = Mathf.Clamp01(force);
            }
            else
            {
                Vector3 dir = owner.pathResults.Direction;
                Ray ray = new Ray(owner.player.BallRigidbody.transform.position, dir);
                // Casting along the path direction finds a moving-element trigger the shot will
                // pass through. The first such hit has its id and current obstacle snapshot stored
                // with the shot.
                RaycastHit[] hits = Physics.RaycastAll(ray);

                MovingElementTrigger movingElementTrigger = null;
                for (int i = 0; i < hits.Length; i++)
                {
                    movingElementTrigger = hits[i].collider.GetComponent<MovingElementTrigger>();
                    if (movingElementTrigger != null)
                    {
                        owner.savedTriggerId = movingElementTrigger.Id;
                        owner.movingObstacleDataArray = movingElementTrigger.GetMovingCubeDataArray();
                        break;
                    }
                }
                if (movingElementTrigger == null)
                {
                    // If the ray meets no trigger, a trigger whose bounds contain the ball
                    // supplies the id and snapshot instead.
                    for (int i = 0; i < owner.movingElementTriggers.Count; i++)
                    {
                        movingElementTrigger = owner.movingElementTriggers[i];
                        Collider col = movingElementTrigger.GetComponent<Collider>();
                        bool found = col.bounds.Contains(owner.player.BallRigidbody.transform.position);
                        if (found)
                        {
                            owner.savedTriggerId = movingElementTrigger.Id;
                            owner.movingObstacleDataArray = movingElementTrigger.GetMovingCubeDataArray();
                            break;
                        }
                    }
                    // Clearing the reference means focus waypoints are only used for triggers
                    // found by the ray, never for one that merely contains the ball.
                    movingElementTrigger = null;
                }

                force = UnityEngine.Random.Range(owner.Brain.MinForce, owner.Brain.MaxForce);
                if (movingElementTrigger != null &&
                    movingElementTrigger.focusWayPoints != null &&
                    movingElementTrigger.focusWayPoints.Count > 0)
                {
                    Transform wp = movingElementTrigger.focusWayPoints.Random();
                    direction = wp.position - owner.player.BallRigidbody.transform.position;
                    // Aiming at a random focus waypoint is kept horizontal by zeroing the vertical
                    // part before normalizing.
                    direction.y = 0;
                    direction.Normalize();
                }
                else
                {
                    Ray[] rays = owner.ComputeRays();
                    RaycastData[] rayCastData = owner.ComputeRaycastData(rays);
                    // The fan's directions are passed in array order, where ComputeRays puts the
                    // forward ray near the middle.
                    Vector3[] bestDirections = rayCastData.Select(x => x.Ray.direction).ToArray();
                    direction = bestDirections.GaussRandom();
                }
            }

            // pathResults here describe the ball's current position. Keeping the smallest distance
            // seen means the next shot counts as better only if it ends closer than the best so
            // far.
            if (owner.pathResults.DistanceFromGoal < owner.lastDistanceFromHole)
            {
                owner.lastDistanceFromHole = owner.pathResults.DistanceFromGoal;
            }

            // These values let ActOnPathOnStop store the shot and let an unkept shot be undone.
            // The sand flag picks the sand movement threshold.
            owner.lastDirection = direction;
            owner.lastForce = force;
            owner.lastPosition = owner.player.BallRigidbody.transform.position;
            owner.wasOnSandInternal = owner.player.IsOnSand;
            owner.player.OnShoot(force, direction);

            // Each learning shot uses up the budget. LateUpdate discards the agent once it reaches
            // zero.
            owner.maxShootsInLearning--;
            owner.SwitchState(owner.stateWait);
        }
    }
    /// <summary>
    /// Filled in two steps. ParallelComputePathResults sets the position, the random roll and the
    /// names, and the Dijkstra callback then sets Direction, DistanceFromGoal and IsPathComputed.
    /// </summary>
    private class PathResults
    {
        public bool IsPathComputed;
        public Vector3 Direction;
        public Vector3 AgentPosition;
        public float DistanceFromGoal;
        /// <summary>
        /// A uniform roll in 0..1. A roll below the brain's SaveWrongShotRate keeps a shot even if
        /// it made no progress.
        /// </summary>
        public float SaveWrongShotRate;

        /// <summary>
        /// Captured when the search starts, so a saved record names the spawn point and scene the
        /// exploration came from.
        /// </summary>
        internal string SpawnPointName;
        internal string SceneName;
    }

    private class StateActionPlaying : StateAction
    {
        /// <summary>
        /// The game mode is captured once, on the first update after the menu is left, and
        /// isPlaying marks that this has happened.
        /// </summary>
        private GameManager.GameplayTypes gameMode;
        private bool isPlaying;
        public StateActionPlaying(MonkeyAgent owner) : base(owner) { }
        /// <summary>
        /// Sets the reaction delay for the next replayed shot. Init's first entry can run before
        /// gameMode is captured, so ChecksToExitUpdate re-enters the state once play starts.
        /// </summary>
        protected override void ComputeTime()
        {
            MonkeyShot shot = owner.Record.Path.GetShotByIndex(owner.shotIndex);
            bool enteredMovingElementTrigger = false;
            if (shot != null)
            {
                try
                {
                    // Any null in the chain of trigger data counts as a shot with no moving
                    // element.
                    enteredMovingElementTrigger = shot.MovingElementTriggerData.MovingObstacleDataArray.Length > 0;
                }
                catch (Exception)
                {
                    enteredMovingElementTrigger = false;
                }
            }

            // Trigger shots after the first get no delay, because the obstacle check in
            // OnStateUpdate already holds them until the obstacles line up.
            if (enteredMovingElementTrigger && owner.shotIndex != 0)
            {
                time = 0;
            }
            else
            {
                MonkeyConfig monkeyConfigs = ConfigurationManager.Instance.MonkeyConfigs.Get(owner.Brain.Type);
                if (gameMode == GameManager.GameplayTypes.rush)
                {
                    time = UnityEngine.Random.Range(monkeyConfigs.MinReactionTimeInRush, monkeyConfigs.MaxReactionTimeInRush);
                    // The agent's very first shot uses its own range. Clearing firstTimePlaying
                    // sends later holes to the normal range, and Init sets it again.
                    if (owner.shotIndex == 0 && owner.firstTimePlaying)
                    {
                        time = UnityEngine.Random.Range(monkeyConfigs.MinReactionTimeForFirstShotInRush, monkeyConfigs.MaxReactionTimeForFirstShotInRush);
                        owner.firstTimePlaying = false;
                    }

                    if (owner.shotIndex == 0 && owner.player.HoleCounter == 0)
                    {
                        // The countdown length in milliseconds is converted to seconds and 0.3 s
                        // is added, so 3000 ms would add 3.3 s. In rush this only applies to the
                        // first shot of the first hole.
                        time += GameManager.COUNTDOWN_DURATION_MS * 0.001f + 0.3f;
                    }
                }
                else if (gameMode == GameManager.GameplayTypes.standard)
                {
                    time = UnityEngine.Random.Range(monkeyConfigs.MinReactionTimeInClassic, monkeyConfigs.MaxReactionTimeInClassic);
                    if (owner.shotIndex == 0 && owner.firstTimePlaying)
                    {
                        time = UnityEngine.Random.Range(monkeyConfigs.MinReactionTimeForFirstShotInClassic, monkeyConfigs.MaxReactionTimeForFirstShotInClassic);
                        owner.firstTimePlaying = false;
                    }

                    if (owner.shotIndex == 0)
                    {
                        // In classic the countdown is added to the first shot of every hole.
                        time += GameManager.COUNTDOWN_DURATION_MS * 0.001f + 0.3f;
                    }

                    if (UIManager.Instance.Get<UIIngame>().IsSuddenDeathActiveAndVisible())
                        time *= monkeyConfigs.ReactionTimeMultiplierSuddenDeath;
                }
                else
                {
                    // In any other mode the countdown never expires, so no shot is fired.
                    time = Mathf.Infinity;
                }
            }
        }
        protected override bool ChecksToExitUpdate()
        {
            // Until play has started, being in the menu blocks shooting. Once isPlaying is set,
            // the menu state is no longer checked.
            if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Menu && !isPlaying)
            {
                return true;
            }
            else if (!isPlaying)
            {
                gameMode = GameManager.Instance.SelectedGameplayType;
                isPlaying = true;
                // Re-entering recomputes the countdown with the mode just captured.
                OnStateEnter();
            }
            return base.ChecksToExitUpdate();
        }
    }
    private class StateActionTesting : StateAction
    {
        public StateActionTesting(MonkeyAgent owner) : base(owner) { }
        protected override void ComputeTime()
        {
            // Testing fires as soon as the ball has stopped and the shared checks pass.
            time = 0;
        }
        protected override bool ChecksToExitUpdate()
        {
            if (base.ChecksToExitUpdate()) { return true; }
            if (owner.isInHole)
            {
                // On reaching the hole, the agent and the player components are disabled and this
                // update stops shooting.
                owner.enabled = false;
                owner.player.enabled = false;
                return true;
            }
            return false;
        }
        protected override void ChecksToDiscardFromTesting()
        {
            int physicsLength = owner.Record.Path.OriginalShotsCount;
            // The shots fired past the record's original count are counted before this shot's
            // increment. A 5-shot record with shotIndex 7 gives 2 extra shots, compared with
            // MaxAdditiveShots.
            int aiShotsCount = owner.shotIndex - physicsLength;
            float maxError = owner.Brain.MaxTotalDistanceError;
            if (owner.hole.HasSandForMonkeys)
            {
                maxError = MonkeyBrain.MaxTotalDistanceErrorSand;
            }
            // Checked after sand, so a hole with both sand and ice uses the ice limit.
            if (owner.hole.HasIceForMonkeys)
            {
                maxError = MonkeyBrain.MaxTotalDistanceErrorIce;
            }

            bool tooManyShots = aiShotsCount > owner.Brain.MaxAdditiveShots;
            // Accumulated distance error only counts when the hole asks for it.
            bool tooFarOff = owner.totalDistanceError > maxError && owner.hole.ConsiderDistanceError;

            if (tooManyShots || tooFarOff)
            {
                if (owner.DiscardedFromTesting != null)
                {
                    owner.DiscardedFromTesting(owner);
                }
                return;
            }
        }
        protected override void SaveSurvivalShot(Vector3 dir, float force)
        {
            // Extra shots are appended to the record's path with no trigger data, so the record
            // grows by each shot fired past its original count.
            owner.Record.Path.AddShot(new MonkeyShot()
            {
                Position = owner.player.BallRigidbody.transform.position,
                Direction = dir,
                Force = force,
                MovingElementTriggerData = null
            });
        }
    }
    /// <summary>
    /// Has no behaviour of its own. The agent idles here until OnPlayerStopped or Init switches
    /// state.
    /// </summary>
    private class StateWait : FSMState<MonkeyAgent>
    {
        public StateWait(MonkeyAgent owner) : base(owner) { }
    }
    #endregion

    /// <summary>
    /// A snapshot returned by GetInfo: the difficulty, the record, the record's length and how many
    /// shots have been fired.
    /// </summary>
    public struct MonkeyAgentInfo
    {
        public golf.ownership_info.level_type Level;
        public int RecordId;
        public int RecordShotsCount;
        public int CurrentShotsCount;
    }

    #region Data
    private bool optimized = false;
    public SpawnPoint SpawnPoint;
    public golf.ownership_info.level_type Type;
    public MonkeyDatabase Database;
    public MonkeyBrain Brain;
    public MonkeyMode Mode;
    public MonkeyRecord Record;
    private GolfPlayer player;
    private Hole hole;
    /// <summary>
    /// Triggers of the current hole. They are refreshed in Init for Learning and Testing, and on
    /// each new hole in Playing.
    /// </summary>
    List<MovingElementTrigger> movingElementTriggers;
    private IState stateAction;
    private IState stateWait;
    /// <summary>
    /// Sum of the gaps between the ball and the recorded start positions, over the shots replayed
    /// so far.
    /// </summary>
    private float totalDistanceError;
    /// <summary>
    /// Index of the next shot to fire from Record.Path. It can run past the original count when
    /// survival shots are fired.
    /// </summary>
    private int shotIndex;
    private int holePar;
    private bool isInHole;
    /// <summary>
    /// When true, each replayed shot first moves the ball to the recorded position. InitOnNextHole
    /// sets it again on every hole.
    /// </summary>
    [NonSerialized] public bool SnapPositionOnShoot = true;
    private static HoleConfigHandler holesConfig;

    private AIGraph graph;
    private MonkeyPath path;
    private PathResults pathResults;
    private MonkeyMovingObstacleData[] movingObstacleDataArray;
    private Vector3 lastPosition;
    private Vector3 lastDirection;
    private float lastForce;
    /// <summary>
    /// Starting at infinity makes the first learning shot count as an improvement.
    /// </summary>
    private float lastDistanceFromHole = Mathf.Infinity;
    private int savedTriggerId;
    private bool discarded;
    private bool wasOnSandInternal;
    private PlayerHoleMagnet holeMagnet;
    private bool firstTimePlaying = false;
    [NonSerialized] public string DEBUG_VELOCITY = string.Empty;
    /// <summary>
    /// Starts true so that the first learning update does not move the ball back to an unset
    /// lastPosition.
    /// </summary>
    private bool shotWasProductive = true;
    /// <summary>
    /// Seconds the ball may sit almost still before a learning agent is discarded. It resets
    /// whenever the ball moves.
    /// </summary>
    private float timeFromBeingInStuck = 5f;
    /// <summary>
    /// Seconds between learning checks of shot count and budget.
    /// </summary>
    private float currentTimeForCheckInLearning = 5f;
    /// <summary>
    /// Shot budget for one learning run.
    /// </summary>
    private int maxShootsInLearning = 30;
    #endregion

    void OnDestroy()
    {
        // Also removes the AllHolesLoaded subscription made in Start.
        UnregisterAllEvents();
    }


    #region SETUP&UPDATE
    public void OptimizeForEditor()
    {
        player = GetComponent<GolfPlayer>();
        optimized = true;
        player.OptimizeForEditor();
    }
    /// <summary>
    /// Drops a ray from 100 units above the spawn point onto the god-ray layers, ignoring triggers,
    /// and rests the ball one radius above the hit point. The ball's own collider is off during the
    /// cast.
    /// </summary>
    public void Respawn()
    {
        SphereCollider playerCollider = player.GetComponentInChildren<SphereCollider>();
        playerCollider.enabled = false;
        Vector3 ballOffset = new Vector3(0, playerCollider.radius, 0);

        Vector3 height = new Vector3(0, 100, 0);
        RaycastHit hit;
        Ray ray = new Ray(SpawnPoint.transform.position + height, Vector3.down);
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, player.GodRayMask, QueryTriggerInteraction.Ignore))
        {
            player.BallRigidbody.transform.position = hit.point + ballOffset;
        }
        else
        {
            // With no ground below, the ball is placed at the spawn point lifted by its radius.
            player.BallRigidbody.transform.position = SpawnPoint.transform.position + ballOffset;
        }
        playerCollider.enabled = true;

        // The ball is left kinematic, without gravity and motionless.
        player.BallRigidbody.useGravity = false;
        player.BallRigidbody.isKinematic = true;
        player.BallRigidbody.velocity = Vector3.zero;
        player.BallRigidbody.angularVelocity = Vector3.zero;

        if (hole.StartsFromSand)
        {
            player.GetComponentInChildren<BallCollision>().SetStartsFromSand();
        }
        if (hole.StartsFromIce)
        {
            player.GetComponentInChildren<BallCollision>().SetStartsFromIce();
        }
    }
    /// <summary>
    /// Picks the action state for Mode, resolves the hole and brain, subscribes to the player and
    /// enters the action state. The default arguments come from the stage load, and the others from
    /// an ownership change.
    /// </summary>
    private void Init(int receivedRecordId = -1, int receivedHoleId = -1, bool isOwnershipChanged = false)
    {
        firstTimePlaying = true;
        player = GetComponent<GolfPlayer>();

        switch (Mode)
        {
            case MonkeyMode.Learning: stateAction = new StateActionLearning(this); path = new MonkeyPath(); break;
            case MonkeyMode.Testing: stateAction = new StateActionTesting(this); break;
            case MonkeyMode.Playing: stateAction = new StateActionPlaying(this); break;
        }
        stateWait = new StateWait(this);

        if (StageManager.Instance)
        {
            hole = player.CurrentHole;

        }
        else
        {
            hole = GetComponentInParent<Hole>();
        }
        // Returning early skips event registration and the state switch, so the agent does nothing
        // further.
        if (hole == null)
        {
            return;
        }
        else
        {
            // An ownership change aimed at a different hole is ignored for Playing agents.
            if (Mode == MonkeyMode.Playing && receivedHoleId != hole.Id && isOwnershipChanged)
            {
                return;
            }
        }

        holePar = hole.Par;

        RegisterPlayerEvents();
        Brain = DatabaseHandler.GetDatabaseOfType<MonkeyBrainList>().GetBrainByDifficulty(Type);

        // First throws if no child handler has this exact name.
        player.PlayerClubStatHandler = player.GetComponentsInChildren<ClubStatHandler>(true).First(x => x.name == "ClubStatHandlerForMonkeys");
        player.PlayerClubStatHandler.SetClubConfig(ClubStatType.Power, Brain.ClubPower - 1);

        if (Mode == MonkeyMode.Learning)
        {
            graph = hole.GetComponentInChildren<AIGraph>();
        }

        if (Mode == MonkeyMode.Playing)
        {
            // Playing resolves its record per hole. The other modes start from the spawn point.
            InitOnNextHole(receivedRecordId);
        }
        else
        {
            movingElementTriggers = hole.GetComponentsInChildren<MovingElementTrigger>().ToList();
            Respawn();
        }

        SwitchState(stateAction);
    }
    /// <summary>
    /// The ball position is lifted to the hole's height, so the vector is horizontal and its
    /// magnitude is the planar distance.
    /// </summary>
    Vector3 GetPlanarDistanceFromHoleVector()
    {
        Vector3 holePosition = hole.GetHolePos();
        Vector3 flatPlayerPosition = player.BallRigidbody.transform.position;
        flatPlayerPosition.y = holePosition.y;

        return holePosition - flatPlayerPosition;
    }
    public void OnStageManager_AllHolesLoaded(bool success)
    {
        if (success == false)
        {
            return;
        }
        // A failed load leaves the agent uninitialised.
        Init();
    }
    void OnPlayerStopped()
    {
        if (Mode == MonkeyMode.Learning)
        {
            // Starts the search from where the ball stopped. Its callback judges the shot just
            // taken.
            ParallelComputePathResults(ActOnPathOnStop);
        }
        if (isInHole)
        {
            // In the hole the agent stays in StateWait.
            return;
        }
        SwitchState(stateAction);
    }
    /// <summary>
    /// Learning and Testing mark the ball as holed. Testing then raises exactly one of
    /// DiscardedFromTesting or HoleReached, using the same limits as StateActionTesting.
    /// </summary>
    void OnBeginHoleReached()
    {
        if (Mode != MonkeyMode.Playing)
        {
            isInHole = true;
        }
        if (Mode == MonkeyMode.Testing)
        {
            int aiShotsCount = shotIndex - Record.Path.OriginalShotsCount;
            float maxError = Brain.MaxTotalDistanceError;
            if (hole.HasSandForMonkeys)
            {
                maxError = MonkeyBrain.MaxTotalDistanceErrorSand;
            }
            if (hole.HasIceForMonkeys)
            {
                maxError = MonkeyBrain.MaxTotalDistanceErrorIce;
            }

            bool tooManyShots = aiShotsCount > Brain.MaxAdditiveShots;
            bool tooFarOff = totalDistanceError > maxError && hole.ConsiderDistanceError;

            if (tooManyShots || tooFarOff)
            {
                if (DiscardedFromTesting != null)
                {
                    DiscardedFromTesting(this);
                }
                return;
            }
            if (HoleReached != null)
            {
                HoleReached(this);
            }
        }
    }
    void OnEndHoleReached()
    {
        if (Mode == MonkeyMode.Playing)
        {
            // Playing moves straight on to the next hole's record.
            InitOnNextHole();
        }
    }

    void RegisterPlayerEvents()
    {
        // Removing before adding keeps a repeated Init from subscribing twice. The removal works
        // because delegates with the same target and method compare equal.
        player.Stopped -= new Action(OnPlayerStopped);
        player.BeginHoleReached -= new Action(OnBeginHoleReached);
        player.EndHoleReached -= new Action(OnEndHoleReached);
        player.Stopped += new Action(OnPlayerStopped);
        player.BeginHoleReached += new Action(OnBeginHoleReached);
        player.EndHoleReached += new Action(OnEndHoleReached);
    }
    void UnregisterAllEvents()
    {
        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded -= new Action<bool>(OnStageManager_AllHolesLoaded);
        }
        if (player != null)
        {
            player.Stopped -= new Action(OnPlayerStopped);
            player.BeginHoleReached -= new Action(OnBeginHoleReached);
            player.EndHoleReached -= new Action(OnEndHoleReached);
        }
    }
    void Start()
    {
        // With a stage manager the agent waits for every hole to load. Otherwise it initialises at
        // once.
        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded += new Action<bool>(OnStageManager_AllHolesLoaded);
        }
        else
        {
            OnStageManager_AllHolesLoaded(true);
        }
    }
    /// <summary>
    /// Learning only. The agent is discarded if it is over par plus PAR_Adder or out of budget
    /// (checked every 5 s), if it sits near still for 5 s in a row, or if it drifts more than 200
    /// units vertically from the hole. Any of these destroys the object in the same frame.
    /// </summary>
    void LateUpdate()
    {
        if (Mode == MonkeyMode.Learning)
        {
            currentTimeForCheckInLearning -= Time.deltaTime;
            if (currentTimeForCheckInLearning <= 0)
            {
                currentTimeForCheckInLearning = 5f;
                if (path.ShotsCount > holePar + Brain.PAR_Adder || maxShootsInLearning <= 0)
                {
                    if (DiscardedFromLearning != null)
                    {
                        DiscardedFromLearning(this);
                    }
                    discarded = true;
                }
            }
            DEBUG_VELOCITY = player.BallRigidbody.velocity.magnitude.ToString();
            // Speeds at or below 0.05 count as stuck. Faster motion restores the full 5 s.
            if (player.BallRigidbody.velocity.magnitude <= 0.05f)
            {
                timeFromBeingInStuck -= Time.deltaTime;
                if (timeFromBeingInStuck <= 0)
                {
                    if (DiscardedFromLearning != null)
                    {
                        DiscardedFromLearning(this);
                    }
                    discarded = true;
                }
            }
            else
            {
                timeFromBeingInStuck = 5f;
            }
            if (Mathf.Abs(player.BallRigidbody.transform.position.y - hole.transform.position.y) > 200)
            {
                if (DiscardedFromLearning != null)
                {
                    DiscardedFromLearning(this);
                }
                discarded = true;
            }
            if (discarded)
            {
                Destroy(this.gameObject);
            }
        }
    }
    #endregion

    #region COMPUTE_PATH
    /// <summary>
    /// Starts the graph search from the non-goal node nearest the ball, which needs at least one
    /// such node. Replacing pathResults resets IsPathComputed, so the learning state waits until
    /// the callback fills the new object.
    /// </summary>
    void ParallelComputePathResults(Action<List<POI>> callBack)
    {
        Vector3 randomPointInAIGraph = player.BallRigidbody.transform.position;

        List<POI> sortedPOI = graph.Graph.Nodes.Where(x => x.Type != POI.NodeType.Goal)
                                               .OrderBy(x => Vector3.Distance(x.Position, randomPointInAIGraph))
                                               .ToList();
        POI startingPoint = sortedPOI[0];

        pathResults = new PathResults
        {
            AgentPosition = randomPointInAIGraph,
            SaveWrongShotRate = UnityEngine.Random.Range(0f, 1f),

            SpawnPointName = SpawnPoint.name,
            SceneName = player.gameObject.scene.name,
        };

        graph.Graph.Dijkstra(startingPoint, graph.Goal, callBack);
    }
    /// <summary>
    /// Fills pathResults for where the ball stopped, then decides whether the shot just taken is
    /// kept. A shot is kept if the random roll is lucky, if the ball is holed, or if the shot both
    /// ended closer to the goal than the best so far and travelled past the brain's threshold.
    /// </summary>
    void ActOnPathOnStop(List<POI> path)
    {
        ActOnPathOnShoot(path);

        float distanceFromGoal = pathResults.DistanceFromGoal;
        Vector3 agentPosition = pathResults.AgentPosition;
        float saveWrongShotRate = pathResults.SaveWrongShotRate;
        string savedSpawnPointName = pathResults.SpawnPointName;
        string savedSceneName = pathResults.SceneName;


        // The distance from where the shot was fired to where the ball stopped. The sand threshold
        // applies when the shot was fired from sand.
        float distanceFromLast = Vector3.Distance(agentPosition, lastPosition);
        bool savedShotIfBetterDistanceFromGoal = distanceFromGoal < lastDistanceFromHole;
        bool savedShotIfEnoughDistance = wasOnSandInternal ? distanceFromLast > Brain.shotDistanceThresholdOnSand : distanceFromLast > Brain.shotDistanceThreshold;
        bool savedShotIfFortunate = saveWrongShotRate < Brain.SaveWrongShotRate;

        bool saveShot = savedShotIfFortunate || isInHole || (savedShotIfBetterDistanceFromGoal && savedShotIfEnoughDistance);
        if (saveShot)
        {
            shotWasProductive = true;
            this.path.AddShot(new MonkeyShot()
            {
                Direction = lastDirection,
                Force = lastForce,
                Position = lastPosition,
                MovingElementTriggerData = new MovingElementTriggerData()
                {
                    MovingObstacleDataArray = movingObstacleDataArray,
                    TriggerId = savedTriggerId
                }
            });
            // A holed run always ends the agent. Its path is saved to the database only if the
            // shot count lies between par plus PAR_Minus and par plus PAR_Adder. With par 4 and
            // PAR_Adder 2, a 7-shot path is dropped.
            if (isInHole)
            {
                if (this.path.ShotsCount > holePar + Brain.PAR_Adder)
                {
                    if (DiscardedFromLearning != null)
                    {
                        DiscardedFromLearning(this);
                    }
                    discarded = true;
                    return;
                }
                else if (this.path.ShotsCount < holePar + Brain.PAR_Minus)
                {
                    if (DiscardedFromLearning != null)
                    {
                        DiscardedFromLearning(this);
                    }
                    discarded = true;
                    return;
                }
                else
                {
                    // The spawn point's name must parse as an integer, or Parse throws.
                    int spawnPointId = int.Parse(savedSpawnPointName);
                    Database.AddRecord(new MonkeyRecord()
                    {
                        SpawnPointId = spawnPointId,
                        HoleSceneName = savedSceneName,
                        Path = this.path
                    });
                    Database.SetupRecords();
                    if (DiscardedFromLearning != null)
                    {
                        DiscardedFromLearning(this);
                    }
                    discarded = true;
                    return;
                }
            }
        }
        else
        {
            // The next learning update moves the ball back to where this shot was fired.
            shotWasProductive = false;
        }
    }
    /// <summary>
    /// Aims along the first edge of the path and estimates the remaining distance. With a one-node
    /// path the direction is zero. If the agent is 3 units from the next node and that node is 10
    /// from the goal, DistanceFromGoal is 13.
    /// </summary>
    void ActOnPathOnShoot(List<POI> path)
    {
        POI point, next;
        if (path.Count > 1)
        {
            point = path[0];
            next = path[1];
        }
        else
        {
            point = next = path[0];
        }

        Vector3 pointFlat = point.Position;
        Vector3 nextFlat = next.Position;
        // The nodes and the agent are flattened to the next node's height, so both the direction
        // and the distance are planar.
        pointFlat.y = nextFlat.y;

        Vector3 position = pathResults.AgentPosition;
        position.y = nextFlat.y;

        pathResults.Direction = nextFlat - pointFlat;
        pathResults.DistanceFromGoal = (position - nextFlat).magnitude + next.DistanceFromGoal;
        pathResults.IsPathComputed = true;
    }
    #endregion

    #region COMPUTE_RAYS
    /// <summary>
    /// The hole counts as visible only if it lies within the brain's ray range. A ray along the
    /// planar direction must then hit nothing, or hit something farther away than the hole. A hole
    /// 8 units away with an obstacle hit at 5 is not visible.
    /// </summary>
    bool CanSeeHole()
    {
        MonkeyBrain brain = Brain;

        float maxDistance = brain.RaycastMaxDistance;
        LayerMask layerMask = brain.LayerMask;
        QueryTriggerInteraction queryTriggerInteraction = brain.QueryTriggerInteraction;

        Vector3 planarDistanceFromHole = GetPlanarDistanceFromHoleVector();
        float planarDistanceLength = planarDistanceFromHole.magnitude;
        Vector3 position = player.BallRigidbody.transform.position;

        Ray ray = new Ray(position, planarDistanceFromHole.normalized);

        if (planarDistanceLength < maxDistance)
        {
            RaycastHit hit;
            bool raycast = Physics.Raycast(ray, out hit, maxDistance, layerMask, queryTriggerInteraction);
            bool minorDistance = planarDistanceLength < hit.distance;
            bool shouldSeeTheHole = raycast ? minorDistance : true;

            return shouldSeeTheHole;
        }
        return false;
    }
    /// <summary>
    /// Spreads RaysCount rays evenly across plus and minus the half angle around the path
    /// direction, turning about the vertical axis. Half angle 30 with 5 rays gives -30, -15, 0, 15,
    /// 30, and a single ray leaves the step undefined.
    /// </summary>
    Ray[] ComputeRays()
    {
        MonkeyBrain brain = Brain;
        float halfAngle = brain.RaycastMaxHalfAngle;
        int raysCount = brain.RaysCount;
        bool addForwardRay = brain.AddForwardRay;

        Vector3 pathDirection = pathResults.Direction;
        pathDirection.Normalize();
        float angle = 2 * halfAngle / (raysCount - 1);

        Vector3 position = player.BallRigidbody.transform.position;
        int offset = addForwardRay ? 1 : 0;
        Ray[] ray = new Ray[raysCount + offset];
        // With AddForwardRay the loop also fills the extra slot, one step past the half angle.
        // That slot is then overwritten below.
        for (int i = 0; i < ray.Length; i++)
        {
            float errorAngle = -halfAngle + angle * i;
            Vector3 newDirection = Quaternion.Euler(0, errorAngle, 0) * pathDirection;
            ray[i] = new Ray(position, newDirection);
        }

        if (addForwardRay)
        {
            int index = Mathf.RoundToInt(ray.Length * 0.5f);
            Ray newRay = new Ray(position, pathDirection);
            // With 6 slots, index 3 (the 15 degree ray) moves to the last slot, replacing the 45
            // degree one, and the forward ray takes index 3.
            ray[ray.Length - 1] = ray[index];
            ray[index] = newRay;
        }

        return ray;
    }
    RaycastData[] ComputeRaycastData(Ray[] rays)
    {
        MonkeyBrain brain = Brain;
        Vector3 position = player.BallRigidbody.transform.position;
        Vector3 pathDirection = pathResults.Direction;
        pathDirection.Normalize();

        RaycastData[] rayCastData = new RaycastData[rays.Length];
        for (int i = 0; i < rays.Length; i++)
        {
            RaycastHit hit;
            float distance;
            if (Physics.Raycast(rays[i], out hit, brain.RaycastMaxDistance, brain.LayerMask, brain.QueryTriggerInteraction))
            {
                // A hit 5 units away with a 20-unit range gives 0.25, so lower values mean the way
                // is blocked sooner.
                distance = Mathf.InverseLerp(0, brain.RaycastMaxDistance,
                    Vector3.Distance(rays[i].origin, hit.point));
            }
            else
            {
                distance = 1;
            }
            rayCastData[i] = new RaycastData(rays[i], distance, Vector3.Angle(pathDirection, rays[i].direction));
        }

        return rayCastData;
    }
    Vector3[] ComputeBestDirections(RaycastData[] raycastDataList)
    {
        // Most open directions come first, and ties go to the ray closest to the path direction.
        return raycastDataList.ToList().OrderByDescending(x => x.Distance).
                                         ThenBy(x => x.AngleFromHole).
                                         Select(x => x.Ray.direction).ToArray();
    }
    #endregion

    #region MULTIPLE_LEVEL
    /// <summary>
    /// Sets up Playing for the hole the player is now on: par, magnet, triggers, the database for
    /// the hole and difficulty, and a record. The agent is disabled if any of these is missing or
    /// every hole has been played.
    /// </summary>
    void InitOnNextHole(int recordId = -1)
    {
        SnapPositionOnShoot = true;

        hole = player.CurrentHole;
        if (hole == null)
        {
            Disable();
            return;
        }
        holePar = HolesConfigInstance.GetHoleConfig(hole.Id).Par;

        if (holeMagnet == null)
            holeMagnet = player.GetComponentInChildren<PlayerHoleMagnet>(true);

        // Holes that repeat the last shot turn the hole magnet off.
        if (hole.RepeatLastShotForMonkeys)
        {
            holeMagnet.enabled = false;
        }
        else
        {
            holeMagnet.enabled = true;
        }

        movingElementTriggers = hole.GetComponentsInChildren<MovingElementTrigger>().ToList();
        if (player.HoleCounter >= StageManager.Instance.CurrentHolesCount)
        {
            Disable();
            return;
        }

        MonkeyDatabaseByHoleList wrapper = DatabaseHandler.GetDatabaseOfType<MonkeyDatabaseByHoleList>();
        string holeName = "MonkeyDatabaseByHole_" + hole.name;
        MonkeyDatabaseByHole holeDatabase = wrapper.Get<MonkeyDatabaseByHole>(holeName);

        // MIDDLE agents replay records from the HARD database.
        if (Type == golf.ownership_info.level_type.MIDDLE)
        {
            Database = holeDatabase.GetDatabaseByDifficulty(golf.ownership_info.level_type.HARD);
        }
        else
        {
            Database = holeDatabase.GetDatabaseByDifficulty(Type);
        }

        if (Database == null)
        {
            Disable();
            return;
        }


        var calibrations = GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush ? ConfigurationManager.Instance.MonkeyConfigs.Get(Brain.Type).CalibrationsRush :
                                                                                                 ConfigurationManager.Instance.MonkeyConfigs.Get(Brain.Type).CalibrationsClassic;


        if (recordId == -1)
        {
            // A fresh hole picks a random record for the start position, par and mode
            // calibrations, and starts from its first shot.
            Record = Database.GetRandomRecord(player.StartPositionID, holePar, calibrations);
            shotIndex = 0;
        }
        else
        {
            Record = Database.GetRecordByIndex(recordId);
            // A record received through an ownership change resumes at the player's current shot
            // count.
            shotIndex = player.ShotsCount;
        }


        if (Record == null)
        {
            Disable();
            return;
        }
        else
        {
            Record.Path.Init();
            // Announces the chosen record and hole so that ownership can move to other peers.
            OnChangeOwnership.Send((int)player.ID, hole != null ? hole.Id : -1, Record.Id);
        }
    }
    void Disable()
    {
        enabled = false;
        SwitchState(stateWait);
    }
    #endregion

    #region FORESIGHT
    /// <summary>
    /// Jumps the ball ahead by the number of whole shot intervals in time, given in milliseconds. A
    /// 2 s step with 5000 ms gives 2 shots.
    /// </summary>
    public void SimulateFuturePosition(int time)
    {
        if (player == null || Brain == null || Database == null)
        {
            return;
        }

        float timeFromPreviousShot = ConfigurationManager.Instance.MonkeyConfigs.Get(Brain.Type).MaxTimeForNextStep;

        int timeFromPreviousShotMs = (int)(timeFromPreviousShot * 1000);
        int shotCount = time / timeFromPreviousShotMs;
        bool shouldCorrectShotCount = player.BallRigidbody.velocity.magnitude > 0;
        // A moving ball adds one step, and that first step does not advance shotIndex. The ball
        // lands at the current index's start position, where the shot in flight is meant to end.
        if (shouldCorrectShotCount)
        {
            shotCount++;
        }

        for (int i = 0; i < shotCount; i++)
        {
            if (!shouldCorrectShotCount)
            {
                shotIndex++;
            }
            shouldCorrectShotCount = false;

            if (Record == null)
            {
                return;
            }
            MonkeyShot shot = (Record.Path.GetShotByIndex(shotIndex));

            if (shot == null)
            {
                // Past the last recorded shot the ball is placed at the hole, and the reset below
                // is skipped.
                player.BallRigidbody.transform.position = hole.GetHolePos();
                player.trailRenderer.Clear();
                return;
            }

            player.BallRigidbody.transform.position = shot.Position;
            player.trailRenderer.Clear();

        }
        if (shotCount > 0)
        {
            player.ResetForMonkeys();
        }
    }
    #endregion

    #region CONNECTION
    public void OnChangeOwnershipReceived(int recordId, int holeId)
    {
        // -1 means the message carries no record.
        if (recordId != -1)
        {
            Init(recordId, holeId, true);
        }
    }
    #endregion

    /// <summary>
    /// Without a ConfigurationManager instance, a statically parsed hole config is used.
    /// </summary>
    public static HoleConfigHandler HolesConfigInstance => ConfigurationManager.Instance ? ConfigurationManager.Instance.HolesConfigs : GetStaticHoleConfig();
    public MonkeyAgentInfo GetInfo()
    {
        bool shouldStop = Record == null;
        // Returns default when there is no record.
        return !shouldStop ? new MonkeyAgentInfo() { Level = Type, RecordId = Record.Id, RecordShotsCount = Record.Path.ShotsCount, CurrentShotsCount = shotIndex } : default;
    }

    private static HoleConfigHandler GetStaticHoleConfig()
    {
        // Created once and cached for all agents.
        if (holesConfig == null)
        {
            ConfigurationManager.ParseJSONStatic();
            holesConfig = new HoleConfigHandler();
        }
        return holesConfig;
    }

    /// <summary>
    /// Raised by Testing when a replay reaches the hole within its limits.
    /// </summary>
    public event Action<MonkeyAgent> HoleReached;
    public event Action<MonkeyAgent> DiscardedFromTesting;
    /// <summary>
    /// Raised whenever a learning run ends, whether its record was saved or not.
    /// </summary>
    public event Action<MonkeyAgent> DiscardedFromLearning;
}
