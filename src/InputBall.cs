/*
 * Turns drag gestures on the player's ball into shots. Once the game camera has a target player,
 * Initialize registers this component with InputProvider, which then feeds it down, pressed and up
 * events. A press near the ball on screen starts a drag. Each pressed event while dragging
 * recomputes power from the screen distance and direction by projecting the touch onto a
 * horizontal plane through the ball. On release a coroutine waits a power-scaled delay, then calls
 * the player's OnShoot and raises Shot. The ShotCursor on the player is found lazily and is told
 * when a drag starts, how the sling changes and when a shot is taken.
 */
using System.Collections;
using UnityEngine;

public class InputBall : MonoBehaviour, IInputReceiver {
    public delegate void ShotDelegate(float power, Vector3 direction);
    /// <summary>
    /// Raised after the player's OnShoot, with the squared power and the normalized direction.
    /// </summary>
    public event ShotDelegate Shot;

    public bool IsInputEnable = false;

    public bool IsDragging = false;
    public bool IsShooting = false;

    bool isInitialized = false;

    Plane ballGroundPlane;

    ShotCursor shotCursorArrow = null;
    GameObject targetBallObj = null;

    public float ShotDelay = 0.1f;
    public float ShotThreshold = 0.06f;
    public float TouchBallAreaRadius = 100;
    public float MaxTouchDistance = 300;
    /// <summary>
    /// The screen-scaled copies are set by SetUpCurrentScreenSize; the public fields hold
    /// reference-pixel values.
    /// </summary>
    float currentMaxTouchDistance = 300;

    public Vector3 CurrentDirection { get; set; }
    public float CurrentShootPower {
        get { return shootPowerNormalized; }
        set {
            shootPowerNormalized = value;
        }
    }

    GolfPlayer thePlayer;
    float exponentialShootPower = 0;
    float shootPowerNormalized = 0;
    float currentTouchBallAreaRadius = 0;
	bool canShoot = false;

    /// <summary>
    /// Pausing cancels any drag and pending shot and closes the cursor with no delay; a shot
    /// coroutine that has already started keeps running.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        IsDragging = false;
        canShoot = false;
        var endingDelay = 0f;
        if(shotCursorArrow) {
            shotCursorArrow.OnShoot(endingDelay);
        }
    }
    void Awake() {
        SetUpCurrentScreenSize(Screen.width);
    }
    void Start() {
        Initialize();
    }
    void onResolutionChanges(int w) {
        SetUpCurrentScreenSize(w);
    }

    /// <summary>
    /// Reference values are scaled to the current width, using 1024 as the base when
    /// InputUtils.Ratio is at most 1.34 and 750 otherwise; e.g. MaxTouchDistance 300 at width 1536
    /// gives 450, and at width 1125 with the taller ratio it also gives 450.
    /// </summary>
    void SetUpCurrentScreenSize(int w)
    {
        if (InputUtils.Ratio <= 1.34)
        {
            currentMaxTouchDistance = MaxTouchDistance / 1024 * (float)w;
            currentTouchBallAreaRadius = TouchBallAreaRadius / 1024 * (float)w;
        }
        else
        {
            currentMaxTouchDistance = MaxTouchDistance / 750 * (float)w;
            currentTouchBallAreaRadius = TouchBallAreaRadius / 750 * (float)w;
        }
    }

    void Update() {
        if(shotCursorArrow == null && thePlayer != null) {
            shotCursorArrow = thePlayer.gameObject.GetComponentInChildren<ShotCursor>();
        }
        if (!IsInputEnable) return;
        // A failed Initialize leaves isInitialized false, so it is retried every frame while input
        // is enabled.
        if (!isInitialized) Initialize();
    }

    void Initialize() {
        if(Manager<CameraManager>.Instance.GameCamera == null || Manager<CameraManager>.Instance.GameCamera.TargetPlayer == null) {
            return;
        }
        ballGroundPlane = new Plane(Vector3.up, Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
        targetBallObj = Manager<CameraManager>.Instance.GameCamera.TargetPlayer;
        isInitialized = true;
        IsShooting = false;
        if (GameManager.Instance) {
            thePlayer = GameManager.Instance.ThePlayer;
        } else {
            thePlayer = FindObjectOfType<GolfPlayer>();
        }
        if (InputProvider.Instance == null) {
            // AddComponent runs the new provider's Awake, which sets InputProvider.Instance before
            // the next line uses it.
            Manager<InputsManager>.Instance.gameObject.AddComponent<InputProvider>();
        }
        InputProvider.Instance.AddReceiver(this);
    }

    public void SetInputEnabled(bool enable) {
        IsInputEnable = enable;
        if (!IsInputEnable) {
            IsDragging = false;
			canShoot = false;
        }
    }

    /// <summary>
    /// The loop runs while t is at least 0, so even a zero delay waits one frame before shooting.
    /// </summary>
    IEnumerator OnShootDelayed(float shotPower, Vector3 direction, float delay) {
        float t = delay;
        while (t >= 0) {
            t -= Time.deltaTime;
            yield return null;
        }
        IsShooting = false;
        thePlayer.OnShoot(shotPower, direction);
        if (Shot != null) {
            Shot(shotPower, direction);
        }
    }

    bool CanNotUseInput() {
        if (GameManager.Instance == null) return !IsInputEnable;
        // With a GameManager, input is also blocked in the pause menu, after the sudden-death
        // timer ends, and outside play unless the tutorial is running.
        return !IsInputEnable || GameManager.Instance.IsInPauseMenu || (GameManager.Instance.SuddenDeathTimerEnded
        || (!GameManager.Instance.IsPlaying() && (GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingTutorial)));
    }

    void IInputReceiver.OnInputDown(Vector3 position) {

        if (CanNotUseInput()) {
            return;
        }
        Vector2 touchScreenPoint = position;
        Vector2 ballScreenPoint = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(targetBallObj.transform.position);

        float screenDistance = Vector2.Distance(ballScreenPoint, touchScreenPoint);

        // Touching near the ball can halt it through StopMoving even when the shot checks below
        // reject the touch.
        if (screenDistance < currentTouchBallAreaRadius && thePlayer.SpeedCheckForStopForGartenor()) {
            thePlayer.StopMoving(false, false);
        }

        if (!thePlayer.CanShoot())
        		return;

        if (screenDistance < currentTouchBallAreaRadius || IsDragging) {
                if (!thePlayer.IsMoving() && !thePlayer.IsInHole && !thePlayer.IsMagnetized && !thePlayer.IsInForceTrigger && !thePlayer.IsInMovingArea) {
                    // OnStartDrag only fires on the transition into dragging, not when a drag is
                    // already in progress.
                    if (!IsDragging)
                        shotCursorArrow.OnStartDrag();
                        
                    IsDragging = true;
                }
        }
    }

    void IInputReceiver.OnInputPressed(Vector3 position) {

        if (CanNotUseInput()) {
            return;
        }
        Vector2 touchScreenPoint = position;
        Vector2 ballScreenPoint = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(targetBallObj.transform.position);

        float screenDistance = Vector2.Distance(ballScreenPoint, touchScreenPoint);

        if (IsDragging) {
            exponentialShootPower = Mathf.InverseLerp(0, currentMaxTouchDistance, screenDistance);
            // Distance is mapped onto 0–1 and clamped, then squared; with a 450 pixel maximum, 225
            // pixels gives 0.5 and power 0.25, and anything past 450 gives 1.
            shootPowerNormalized = exponentialShootPower * exponentialShootPower;

            shotCursorArrow.UpdateSling(position, ballScreenPoint, screenDistance, currentMaxTouchDistance, shootPowerNormalized);


            // The plane is rebuilt at the ball's current height on each event, so it follows the
            // ball between shots.
            ballGroundPlane = new Plane(Vector3.up, Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);

            Ray ray = Manager<CameraManager>.Instance.MainCamera.ScreenPointToRay(position);
            Vector3 touchPosition = targetBallObj.transform.position;
            float enter = 0.0f;
            // Plane.Raycast fails for rays that are parallel to the plane or point away from it.
            if (ballGroundPlane.Raycast(ray, out enter)) {
                touchPosition = ray.GetPoint(enter);
            } else {
				//se stai "guardando verso il basso", il raycast rispetto al piano orizzontale non comprende il punto toccato
                Vector3 touchPointFarAway = ray.GetPoint(1000);
                Ray rayFromFarAwayTouchPoint = new Ray(touchPointFarAway, Vector3.down);
                float planeCrossDistance = 0;
                if (ballGroundPlane.Raycast(rayFromFarAwayTouchPoint, out planeCrossDistance)) {
                    touchPosition = rayFromFarAwayTouchPoint.GetPoint(planeCrossDistance);
                }
            }
            // The direction points from the touch to the ball, so pulling back fires forward; if
            // neither raycast hits, touchPosition stays at the ball and the result is a zero
            // vector.
            CurrentDirection = (targetBallObj.transform.position - touchPosition).normalized;

			// A release only shoots after at least one pressed event during a drag has set this
			// flag.
			canShoot = true;
        }
    }

    void IInputReceiver.OnInputUp(Vector3 position) {

        // Dragging is cleared before the gate, so a release that input rules block still ends the
        // drag.
        IsDragging = false;

        if (CanNotUseInput()) {
            return;
        }
        if(canShoot && !thePlayer.IsMoving()) {
            canShoot = false;
            // The delay scales with power and is dropped below 0.15, e.g. power 0.5 with ShotDelay
            // 0.1 gives 0.05, and power 0.1 gives 0.
            var shootDelay = Mathf.Lerp(0f, ShotDelay, CurrentShootPower);
            if(CurrentShootPower < 0.15f)
                shootDelay = 0f;
            // At or below ShotThreshold no shot fires, but the cursor is still told the drag
            // ended.
            if (shootPowerNormalized > ShotThreshold) {
                StartCoroutine(OnShootDelayed(shootPowerNormalized, CurrentDirection.normalized, shootDelay));
                IsShooting = true;
            }
            shotCursorArrow.OnShoot(shootDelay);
        }
	}
}
