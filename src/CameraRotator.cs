/*
 * Turns the camera rig around its vertical axis in three ways: from touch swipes, from aiming
 * input, and by steering toward the hole, which this code takes to be the world origin. A swipe
 * stores an angle that FixedUpdate applies and decays toward zero on each physics step, while
 * aiming input rotates immediately. Every FixedUpdate ends by removing pitch and roll, so only yaw
 * survives. Holding the primary mouse button turns off ball and hole following and clears the
 * first-shot direction.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour {
    public Transform   Target;

    private Quaternion firstShotRotation = Quaternion.identity;
    private bool       hasSetFirstShotRotation;
    public  bool       followBall = true;
    public  bool       followHole = true;
    private Vector3    lasBallPosition = Vector3.zero;
    private float      rotationAngle;
    private float      lastRotationAngle;
    /// <summary>
    /// Fraction of the remaining angle removed per physics step; with SlowMovementCheched off it
    /// keeps its last value, starting at 0.1.
    /// </summary>
    private float      lerpCoeff = 0.1f;
    private float      rotationSpeedMult = 0.1f;
    private float      roationFriciotnMult = 6f;
    private float      maxSpeed = 20f;
    private float      camSpeedMult = 498f;
    public  bool       SlowMovementCheched;
    public  float      minAngleThreshold;
    public  float      minPercentageThreshold;
    private bool       rotationOnInputEnabled = true;
    public  float      RotationSpeedWhileAiming = 80;


    public  bool       IsRotationOnInputEnabled
    {
        get { return rotationOnInputEnabled; }
    }
    private void  FixedUpdate() {
        if (Target == null) {
            return;
        }

        #region INPUTS
        // Each step shrinks the angle by lerpCoeff of itself, e.g. 1.0 with lerpCoeff 0.1 becomes
        // 0.9, then 0.81, until it falls to 0.01 or below and is zeroed.
        if (rotationAngle != 0 && Mathf.Abs(rotationAngle) > 0.01f) {
            if(SlowMovementCheched)
            {
                // lastRotationAngle is 0 only on the first step after a new swipe, so the
                // coefficient is chosen once per swipe: swipes under minAngleThreshold decay by
                // minPercentageThreshold, and larger ones by deltaTime times twice the friction,
                // e.g. 0.02 times 12 gives 0.24.
                if (lastRotationAngle == 0 && Mathf.Abs(rotationAngle) < minAngleThreshold)
                {
                    lerpCoeff = minPercentageThreshold;
                }
                else if (lastRotationAngle == 0 && Mathf.Abs(rotationAngle) >= minAngleThreshold)
                {
                    lerpCoeff = Time.deltaTime * roationFriciotnMult * 2;
                }
            }
            rotationAngle = Mathf.Lerp(rotationAngle, 0, lerpCoeff);

            if (InputsManager.Instance.IsInputInverted) {
                transform.Rotate(Vector3.up * rotationAngle);
            } else {
                transform.Rotate(Vector3.up * -rotationAngle);
            }

            lastRotationAngle = rotationAngle;
        } else {
            rotationAngle = 0;
        }

        if (Input.GetMouseButton(0)) {
            hasSetFirstShotRotation = false;
            followBall              = false;
            followHole              = false;
        }

        #endregion


        #region FORWARDSMOOTH

        Vector3 targetPos = Target.position;
        Vector3 holePos   = Vector3.zero;
        Vector3 ballPos   = new Vector3(targetPos.x, 0, targetPos.z);

        // Steers toward the hole only while the ball is between 5 and 10 units from the origin on
        // the ground plane.
        if (followHole && Vector3.Distance(ballPos, holePos) < 10 && Vector3.Distance(ballPos, holePos) > 5) {
            RotateCameraToHole(targetPos);
        }

        // Kept so RotateCameraToShotDirection can work out which way the ball is travelling.
        lasBallPosition = ballPos;
        #endregion


        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
    }

    public void SetRotationOnInputEnabled(bool enabled) {
        this.rotationOnInputEnabled = enabled;
    }


    public void UpdateCameraRotationAngle(float angle, float direction, float touchSpeed) {
        // Both values are reset before the enabled check, so even a disabled rotator stops any
        // spin in progress, and the next step picks a fresh decay coefficient.
        lastRotationAngle = 0;
        rotationAngle     = 0;
        if (!rotationOnInputEnabled) return;

        // For example, SpeedMult 498, direction 1 and touchSpeed 100 give 0.001 * 498 * 1 * 1 =
        // 0.498 degrees on the first step.
        rotationAngle   += 0.001f * camSpeedMult * direction * (touchSpeed * 0.01f);
    }

    public void UpdateCameraRotationWhileAiming(float value) {
        if (!rotationOnInputEnabled) return;

        float direction              = -Mathf.Sign(value);
        // Values within 26 of zero fall in a dead band: value 126 with speed 80 gives 100 * 0.08 =
        // 8, which is clamped to at most maxSpeed and then scaled by 0.1, rotating 0.8 degrees
        // opposite the sign of value.
        float roationVelocityToApply = (Mathf.Abs(value) - 26) * (RotationSpeedWhileAiming * 0.001f);
        Vector3 angle                = new Vector3(Mathf.Clamp(roationVelocityToApply, 0, maxSpeed) * direction, 0, 0);

        transform.Rotate(Vector3.up * angle.x * rotationSpeedMult);
    }

    public void RotateCameraToHole(Vector3 playerPosition) {
        Vector3    holePos            = Vector3.zero;
        Vector3    ballPos            = new Vector3(playerPosition.x, 0, playerPosition.z);
        Vector3    direction          = holePos - ballPos;
        Quaternion targetRotation     = Quaternion.LookRotation(direction);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
    }

    public void ResetValues() {
        rotationAngle = 0;
    }

    public void LookAtPositionInstant(Vector3 playerPosition, Vector3 position) {
        Vector3    pointToLookAt      = position;
        Vector3    ballPos            = new Vector3(playerPosition.x, 0, playerPosition.z);
        Vector3    direction          = pointToLookAt - ballPos;
        Quaternion targetRotation     = Quaternion.LookRotation(direction);
        // A factor of 1 returns the target rotation, so this turns immediately.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 1);
    }

    public void RotateCameraToShotDirection(Vector3 playerPosition) {
        if (!rotationOnInputEnabled) return;
        Vector3 holePos   = Vector3.zero;
        Vector3 ballPos   = new Vector3(playerPosition.x, 0, playerPosition.z);
        // The travel direction is captured only once, after the ball has moved more than 0.01
        // since the last physics step, which also keeps LookRotation from receiving a zero vector.
        if (!hasSetFirstShotRotation && Vector3.Distance(ballPos, lasBallPosition) > 0.01f) {
            Vector3 direction       = ballPos - lasBallPosition;
            firstShotRotation       = Quaternion.LookRotation(direction);
            hasSetFirstShotRotation = true;
        }

        if (hasSetFirstShotRotation) {
            // After that, each call eases the rig toward the captured direction.
            transform.rotation = Quaternion.Lerp(transform.rotation, firstShotRotation, Time.deltaTime * 2);
        }
    }

    /// <summary>
    /// Name is ignored; the other three fields replace the default friction, speed cap and swipe
    /// speed.
    /// </summary>
    public void SetDefaultParameter(CameraManager.CameraRotationSettings settings)
    {
        this.roationFriciotnMult = settings.FriciotnMult;
        this.maxSpeed = settings.MaxSpeed;
        this.camSpeedMult = settings.SpeedMult;
    }
}
