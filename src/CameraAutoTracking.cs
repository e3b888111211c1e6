/*
 * Turns the camera container about the vertical axis toward a direction given by the current
 * hole's CameraPath, using two states. A shot switches to auto tracking, and a player spawn
 * refreshes the hole references and switches to waiting. Dragging the camera or ball, or a missing
 * path goal, also switches to waiting. Hole references come from StageManager and player events.
 * With no GameManager, Start finds them in the scene and begins tracking at once.
 */
using UnityEngine;

public class CameraAutoTracking : FSM
{
    [SerializeField]
    private float lerpSpeed = 2f;
    [SerializeField]
    private float disableDistance = 0.5f;

    private GolfPlayer player;
    private Hole currentHole;
    private CameraPath cameraPath;
    private InputsManager inputsManager;

    //State
    private StateAutoTracking stateAutoTracking;
    private StateWait stateWait;

    #region unity calls
    private void Awake()
    {
        stateAutoTracking = new StateAutoTracking(this);
        stateWait = new StateWait(this);
    }

    private void OnEnable()
    {
        // If CameraManager turns camera rotation off, the component disables itself. When the
        // manager is absent, it stays enabled.
        if (Manager<CameraManager>.Instance && !Manager<CameraManager>.Instance.EnableCameraRotation)
        {
            enabled = false;
        }
    }

    void Start()
    {
        inputsManager = Manager<InputsManager>.Instance;
        inputsManager.InputBall.Shot += OnInputBall_Shot;

        if (StageManager.Instance != null)
        {
            StageManager.Instance.AllHolesLoaded += InitOnNextHole;
        }

        if (GameManager.Instance != null)
        {
            player = GameManager.Instance.ThePlayer;
            player.Spawned += OnPlayer_Spawn;
        }
        else
        {
            player = FindObjectOfType<GolfPlayer>();
            currentHole = FindObjectOfType<Hole>();
            cameraPath = FindObjectOfType<CameraPath>();
            SwitchState(stateAutoTracking);
        }
    }

    /// <summary>
    /// Update is overridden empty so the FSM is not stepped per frame. FixedUpdate steps it
    /// instead, which keeps the Slerp below paired with fixedDeltaTime.
    /// </summary>
    protected override void Update()
    {
        //nothing
    }

    void FixedUpdate()
    {
        if (currentState != null)
        {
            currentState.OnStateUpdate();
        }
    }

    private void OnDestroy()
    {
        if (inputsManager != null)
        {
            inputsManager.InputBall.Shot -= OnInputBall_Shot;
        }

        if (StageManager.Instance != null)
        {
            StageManager.Instance.AllHolesLoaded -= InitOnNextHole;
        }

        if (GameManager.Instance != null)
        {
            GameManager.Instance.ThePlayer.Spawned -= OnPlayer_Spawn;
        }
    }
    #endregion

    #region tools
    private void InitOnNextHole(bool success)
    {
        if (!success)
        {
            return;
        }

        Hole hole = GameManager.Instance.ThePlayer.CurrentHole;
        // Returns when there is no hole or its name equals the current one, so the CameraPath is
        // only looked up again when the hole changes. Two holes sharing a name count as the same
        // hole.
        if (hole == null || currentHole != null && hole.name == currentHole.name)
        {
            return;
        }

        currentHole = hole;
        cameraPath = currentHole.GetComponentInChildren<CameraPath>();
    }
    #endregion

    #region repsonses to events
    private void OnInputBall_Shot(float power, Vector3 direction)
    {
        SwitchState(stateAutoTracking);
    }

    private void OnPlayer_Spawn(Vector3 direction)
    {
        // Passes true so the hole refresh runs on every spawn, whether or not an AllHolesLoaded
        // event arrived.
        InitOnNextHole(true);
        SwitchState(stateWait);
    }
    #endregion

    #region states
    private class StateAutoTracking : FSMState<CameraAutoTracking>
    {
        public StateAutoTracking(CameraAutoTracking owner)
            : base(owner) { }

        public override void OnStateUpdate()
        {
            base.OnStateUpdate();

            if (owner.cameraPath == null || owner.cameraPath.Goal == null)
            {
                owner.SwitchState(owner.stateWait);
                return;
            }

            Vector3 containerPos = Manager<CameraManager>.Instance.CameraContainer.position;
            Vector3 goalPos = owner.cameraPath.Goal.transform.position;
            // Sets the container height to the goal's, so the distance below measures horizontal
            // separation only.
            containerPos.y = goalPos.y;

            // Within disableDistance of the goal (0.5 by default), rotation pauses but the state
            // stays unchanged. A ball in the hole overrides this pause.
            if (Vector3.Distance(containerPos, goalPos) <= owner.disableDistance && !owner.player.IsInHole)
            {
                return;
            }

            bool cameraDrag = owner.inputsManager.InputCameraCircle.IsDragging;
            bool ballDrag = owner.inputsManager.InputBall.IsDragging;
            // Any drag hands control to the user by switching to waiting. Only a later shot brings
            // tracking back.
            if (cameraDrag || ballDrag)
            {
                owner.SwitchState(owner.stateWait);
                return;
            }

            if (owner.cameraPath.ThePlayerIsInDeadZone())
            {
                return;
            }

            AutoTracking();
        }

        private void AutoTracking()
        {
            if (owner.currentHole == null)
            {
                return;
            }

            Transform containerTransform = Manager<CameraManager>.Instance.CameraContainer;

            Vector3 toPathForward = Vector3.zero;
            // With the ball in the hole, the camera aims from the hole toward the path's look-at
            // point. Otherwise the path derives the direction from the ball position.
            if (owner.player.IsInHole)
            {
                Vector3 holePos = owner.currentHole.GetHolePos();
                Vector3 pointToLookAtWhenInHole = owner.cameraPath.GetPointToLookAtWhenInHole();
                toPathForward = (pointToLookAtWhenInHole - holePos).normalized;
            }
            else
            {
                toPathForward = owner.cameraPath.GetCameraForwardFromPathTriangulation(owner.player.BallRigidbody.transform.position);
            }
            // Drops the vertical part and renormalizes, so only yaw is changed.
            toPathForward.y = 0;
            toPathForward.Normalize();

            // The Slerp fraction is fixedDeltaTime times lerpSpeed; for example 0.02 × 2 = 0.04.
            // Each physics step then covers 4% of the remaining angle, easing out as the container
            // nears the target.
            Vector3 newForward = Vector3.Slerp(containerTransform.forward, toPathForward, Time.fixedDeltaTime * owner.lerpSpeed);
            containerTransform.forward = newForward;
        }
    }

    /// <summary>
    /// Has no update logic, so the camera keeps its rotation until a shot switches back to
    /// tracking.
    /// </summary>
    private class StateWait : FSMState<CameraAutoTracking>
    {
        public StateWait(CameraAutoTracking owner)
            : base(owner) { }
    }
    #endregion
}
