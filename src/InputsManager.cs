/*
 * Owns the camera-circle and ball input components and switches them on together. Start enables
 * both and selects the Circle camera type. SetInputEnabled keeps both components and its own flag
 * in step.
 */
using UnityEngine;

public class InputsManager : Manager<InputsManager> {
    
    public enum CameraInputType {
        Sliding = 0,
        Circle = 1
    }
    [SerializeField]
    InputCameraCircle inputCameraCircle;
    [SerializeField]
    InputBall inputBall;

    public bool isDragghingCamera;
    public bool isDragghingShoot;
    
    public CameraInputType CurrentInputType;
    public bool IsInputInverted;

    bool isInputEnabled = false;

    public InputBall InputBall {
        get { return inputBall; }
    }
    public InputCameraCircle InputCameraCircle {
        get { return inputCameraCircle; }
    }

    public bool IsInputEnable {
        get { return isInputEnabled; }
    }

    void Start() {
        inputCameraCircle.enabled = true;
        CurrentInputType = CameraInputType.Circle;
        inputCameraCircle.IsInputEnable = true;
        inputBall.SetInputEnabled(true);
        isInputEnabled = true;
    }
    
    public void SetInputEnabled(bool enable) {
        inputCameraCircle.IsInputEnable = enable;
        inputBall.SetInputEnabled(enable);
        isInputEnabled = enable;
    }

    /// <summary>
    /// Points farther than rad from center are pulled onto the circle along the same direction,
    /// e.g. center (0,0), pos (6,8), rad 5 gives (3,4). Nearer points return unchanged, with z 0 in
    /// the returned Vector3.
    /// </summary>
    public static Vector3 CircleClamp(Vector2 pos, Vector2 center, float rad) {
        var diff = pos - center;
        var mag = diff.magnitude;
        if (rad < mag) {
            var dirPos = diff / mag;
            pos = center + dirPos * rad;
        }
        return pos;
    }
}
