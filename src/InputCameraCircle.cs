/*
 * Turns a finger dragged in a circle around the ball's on-screen position into camera rotation.
 * Update caches the ball's screen point, and the IInputReceiver callbacks registered with
 * InputProvider in Start read it. OnInputDown starts a drag by storing the touch angle.
 * OnInputPressed then sends the wrapped angle change and a swipe speed to CameraManager. Up,
 * application pause and ResetInputValues clear the drag state. Ball dragging in InputBall takes
 * priority over this component.
 */
using UnityEngine;

public class InputCameraCircle : MonoBehaviour, IInputReceiver {

    public bool IsDragging = false;

    float oodpi;
    float touchAngle;
    float lastTouchAngle;
    float touchSwipeSpeed;
	Vector3 lastTouchPosition;

    private float MinDistFromBallToAvoidCameraRotation;
    private float inputCameraCircleSpeedThreshold;
    
    private bool isInputEnabled = false;
    
    
    #region input fix parameters
    private float currflikeringTresholdAngle = 0.2f;
    #endregion

    public bool IsInputEnable {
        // Input also counts as disabled while the game's start camera animation runs; with no
        // GameManager only the flag matters.
        get { return isInputEnabled && (GameManager.Instance? !GameManager.Instance.IsStartCameraAnimationActive() : true); }
        set { isInputEnabled = value; }
    }

    void Awake()
    {
        oodpi = InputUtils.Oodpi;
    }

    void Start()
    {
        if (InputProvider.Instance == null)
        {
            // Creates the provider on the InputsManager object if none exists, so registration
            // below never targets a null instance.
            Manager<InputsManager>.Instance.gameObject.AddComponent<InputProvider>();
        }
        InputProvider.Instance.AddReceiver(this);

        // Both thresholds fall back to 0 when no ConfigurationManager is present.
        MinDistFromBallToAvoidCameraRotation = ConfigurationManager.Instance ? ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("MinDistFromBallToAvoidCameraRotation", 0f) : 0;
        inputCameraCircleSpeedThreshold = ConfigurationManager.Instance ? ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("inputCameraCircleSpeedThreshold", 0f) : 0;
    }


    private Vector2 centerBallpoint = Vector2.zero;
    void Update() {
        if (!IsInputEnable) {
            touchSwipeSpeed = 0;
            touchAngle = 0;
            lastTouchAngle = 0;
            IsDragging = false;
            return;
        }
        
        if (GameManager.Instance)
        {
            // The centre is refreshed only while the player is still, so the pivot stays fixed
            // during a shot.
            if (!GameManager.Instance.ThePlayer.IsMoving())
                centerBallpoint = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(
                Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
        }
        else
        {
            centerBallpoint = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(
            Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
        }
    }

    bool CanNotUseInput() {
        if (GameManager.Instance == null) return !IsInputEnable;
        // Besides the enable flag, input is blocked in the pause menu, after the sudden-death
        // timer ends, and in any non-playing state except the tutorial.
        return !IsInputEnable || GameManager.Instance.IsInPauseMenu || (GameManager.Instance.SuddenDeathTimerEnded
        || (!GameManager.Instance.IsPlaying() && (GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingTutorial)));
    }

    void IInputReceiver.OnInputDown(Vector3 position) {
        if (CanNotUseInput()) {
            return;
        }

        // Screen distance from the ball centre, scaled by oodpi to match the config threshold's
        // units.
        var distPosition = Vector3.Distance(centerBallpoint, position) * oodpi;

        // Compares squared speed with the squared threshold, which avoids a square root.
        var isMovingInRush = GameManager.Instance && GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush && GameManager.Instance.ThePlayer.BallRigidbody.velocity.sqrMagnitude <= (inputCameraCircleSpeedThreshold * inputCameraCircleSpeedThreshold);

        var distCondition = distPosition <= MinDistFromBallToAvoidCameraRotation;

        // A touch close to the ball in Rush, while the ball is slow, does not start a camera drag.
        if (distCondition && isMovingInRush)
        {
            return;
        }

        if (!Manager<InputsManager>.Instance.InputBall.IsDragging) {
            var currentCentralPoint = centerBallpoint;
            if (!IsDragging) {
                lastTouchAngle = calculateAngleRotation(position, currentCentralPoint);
                lastTouchPosition = position;
                touchAngle = lastTouchAngle;
                IsDragging = true;
            }
        }
    }

    void IInputReceiver.OnInputPressed(Vector3 position) {
        if (CanNotUseInput()) { return; }

        // An active ball drag cancels any camera drag.
        if (Manager<InputsManager>.Instance.InputBall.IsDragging) {
            IsDragging = false;
            return;
        }
        var currentCentralPoint = centerBallpoint;
        if (IsDragging) {
            touchAngle = calculateAngleRotation(position, currentCentralPoint);
            // Distance moved since the last frame, times oodpi and 100, divided by frame time.
            touchSwipeSpeed = ((position - lastTouchPosition).magnitude * oodpi) * 100f / Time.deltaTime;
            float diffAngle = lastTouchAngle - touchAngle;
            // Wraps the difference into -180..180, e.g. last 170 and now -170 gives 340, which
            // becomes -20.
            if (diffAngle > 180) {
                diffAngle = diffAngle - 360;
            } else if (diffAngle < -180) {
                diffAngle = diffAngle + 360;
            }
            Vector2 _touchPoint = new Vector2(position.x, position.y);
            //solves camera fluctuating issue --> when too much/little speed we ignore little angle difference
            float angDiffToVelocityTreshold = currflikeringTresholdAngle * touchSwipeSpeed / 100.0f;
            if (diffAngle > angDiffToVelocityTreshold || diffAngle < -angDiffToVelocityTreshold) {
                Manager<CameraManager>.Instance.UpdateCameraRotationAngle(diffAngle,Mathf.Sign(diffAngle),touchSwipeSpeed);
            }
            // The last angle is updated even when the change was under the threshold, so small
            // jitters are dropped rather than accumulated.
            lastTouchAngle = touchAngle;
        }
		// Stored even when not dragging, so speed is always measured from the previous frame.
		lastTouchPosition = position;
    }

    void IInputReceiver.OnInputUp(Vector3 position) {
        IsDragging = false;
		lastTouchPosition = position;
        touchSwipeSpeed = 0;
        touchAngle = 0;
        lastTouchAngle = 0;
        IsDragging = false;
    }
    
    
    /// <summary>
    ///  gets touch point and ball position. returns angle rotation to be applied to camera
    /// </summary>
    float calculateAngleRotation(Vector2 touchPoit, Vector2 targetPoint) {
		// Negates the ball-to-touch vector and measures its unsigned angle from up. For example, a
		// touch straight below the ball gives 0, a touch to its right gives +90 and a touch to its
		// left gives -90.
		var _x = (touchPoit - targetPoint).x;
        var _y = (touchPoit - targetPoint).y;
        var _yInvert = -_y;
        var _xInvert = -_x;
        Vector2 _point; float _angle;
        
        _point = new Vector2(_xInvert, _yInvert);
        _angle = Vector2.Angle(Vector2.up, _point);
        if (_xInvert > 0) {
            _angle = -_angle;
        }
        return _angle;
    }

    void OnApplicationPause(bool paused)
    {
        // Clears the drag so a touch after resuming starts a fresh drag.
        IsDragging = false;

        touchSwipeSpeed = 0;
        touchAngle = 0;
        lastTouchAngle = 0;
        IsDragging = false;
    }
    
    public void ResetInputValues() {
        touchSwipeSpeed = 0;
        touchAngle = 0;
        lastTouchAngle = 0;
        IsDragging = false;
    }
}
