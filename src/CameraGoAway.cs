/*
 * Pushes the main camera back along its own local direction while the ball moves high above ground
 * or while a shot is being dragged, then eases it toward that target every physics step. A
 * downward raycast from the ball measures height, and the push grows with height or shoot power;
 * otherwise the camera returns to OriginalMainCameraLocalPosition.
 */
using UnityEngine;

public class CameraGoAway : MonoBehaviour {
    [SerializeField] private float     maxAdditiveDistanceFromBall   = 1f;
    [SerializeField] private float     minRaycastDistanceThreshold   = 1f;
    [SerializeField] private float     maxRaycastDistanceThreshold   = 5f;
    [SerializeField] private float     lerpSpeed                     = 7f;
    /// <summary>
    /// Not assigned here; it is both the rest position and the base of the drag push-back.
    /// </summary>
    public                   Vector3   OriginalMainCameraLocalPosition;
    private                  GolfPlayer         player;
    private                  CameraManager      cameraManager;
    private                  Vector3            cameraTargetLocalPosition;

    private void Start() {
        player        = GameManager.Instance.ThePlayer;
        cameraManager = CameraManager.Instance;
    }

    private void FixedUpdate() {
        // In the hole or in the aerial camera state the camera is left where it is.
        if (player.IsInHole || CameraManager.Instance.GetGameCameraState() == CameraManager.GameplaycameraState.Aereal) return;

        Vector3          rayOrigin     = player.BallRigidbody.transform.position;
        Ray              ray           = new Ray(rayOrigin, Vector3.down);
        RaycastHit       raycastResult;
        Camera           mainCamera    = cameraManager.MainCamera;
        bool             hasHit        = Physics.Raycast(ray, out raycastResult);

        // A squared speed of 0.0004 is a speed of 0.02, so a ball at rest above a drop gets no
        // push.
        if (hasHit && raycastResult.distance > minRaycastDistanceThreshold &&
            player.BallRigidbody.velocity.sqrMagnitude > 0.0004f) {
            // Maps height onto 0 to 1; with thresholds 1 and 5, a height of 3 gives 0.5, a push of
            // 0.5 units at the default maximum.
            float distanceMapped = Mathf.InverseLerp(minRaycastDistanceThreshold, maxRaycastDistanceThreshold, Mathf.Clamp(raycastResult.distance, minRaycastDistanceThreshold, maxRaycastDistanceThreshold));
            distanceMapped                                 = Mathf.Clamp01(distanceMapped);
            Vector3 additiveBack = mainCamera.transform.localPosition.normalized * maxAdditiveDistanceFromBall * distanceMapped;

            // The push is added to the current position, so repeated steps keep moving outward
            // until the 5-unit clamp.
            cameraTargetLocalPosition = mainCamera.transform.localPosition + additiveBack;
            cameraTargetLocalPosition = Vector3.ClampMagnitude(cameraTargetLocalPosition, 5f);
        } else if (hasHit && InputsManager.Instance.InputBall.IsDragging) {
            // Scales the original offset itself; full power 1 with maximum 1 yields 1.2 times the
            // original.
            Vector3 additiveBack = OriginalMainCameraLocalPosition * maxAdditiveDistanceFromBall * 0.2f * InputsManager.Instance.InputBall.CurrentShootPower;

            cameraTargetLocalPosition = OriginalMainCameraLocalPosition + additiveBack;
        } else {
            cameraTargetLocalPosition = OriginalMainCameraLocalPosition;
        }

        // With lerpSpeed 7 and a 0.02 step, each step covers 14% of the gap.
        mainCamera.transform.localPosition = Vector3.Lerp(mainCamera.transform.localPosition, cameraTargetLocalPosition, lerpSpeed * Time.fixedDeltaTime);
    }
}
