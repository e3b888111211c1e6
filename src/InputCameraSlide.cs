/*
 * Turns horizontal single-finger drags into camera rotation while aiming, but only when
 * IsInputEnable is set and the input ball is not itself being dragged. Each frame Update follows
 * the first touch. Began records the start position and sets IsDragging. Moved takes the
 * horizontal delta, scales it by oodpi and kInputDistMult, flips its sign when input is inverted,
 * and sends it to CameraManager. Ended clears the flag.
 */
using UnityEngine;

public class InputCameraSlide : MonoBehaviour
{
    public bool IsInputEnable = false;
    public bool IsDragging = false;
    Vector3 lastTouchedDragPos;
    float oodpi;

    float kInputDistMult = 100.0f;
    float kMinMovementMult = 0.0005f;

    void Awake()
    {
        // oodpi is read once here, so later changes to InputUtils.Oodpi are not picked up.
        this.oodpi = InputUtils.Oodpi;
    }

    void Update()
    {
        if (!this.IsInputEnable)
            return;

        if (Input.touchCount > 0 && !Manager<InputsManager>.Instance.InputBall.IsDragging)    // if there is a touch, and it's not an input ball drag, then it's a camera ball drag
        {
            Touch touch = Input.GetTouch(0);

            // Begin Dragging
            if (touch.phase == TouchPhase.Began && !IsDragging)
            {
                lastTouchedDragPos = touch.position;
                IsDragging = true;
            }

            // Dragging
            if (touch.phase == TouchPhase.Moved && IsDragging)
            {
                float distanceX = 0f;

                if (Manager<InputsManager>.Instance.IsInputInverted)
                {
                    distanceX = (lastTouchedDragPos.x - touch.position.x) * oodpi * kInputDistMult;
                }
                else
                {
                    distanceX = (touch.position.x - lastTouchedDragPos.x) * oodpi * kInputDistMult;
                }

                // The threshold test uses the raw, unsigned delta without kInputDistMult. With an
                // oodpi of 0.01, a 0.04-pixel move scores 0.0004, which is under 0.0005, so no
                // rotation is sent.
                if (Mathf.Abs(touch.position.x - lastTouchedDragPos.x) * oodpi > kMinMovementMult)
                {
                    Manager<CameraManager>.Instance.UpdateCameraRotationWhileAiming(distanceX);
                }

                // The position is stored even when the move was under the threshold, so small
                // moves are dropped rather than added up.
                lastTouchedDragPos = touch.position;
            }

            // End Dragging
            if (touch.phase == TouchPhase.Ended && IsDragging)
            {
                IsDragging = false;
            }
        }
    }

}
