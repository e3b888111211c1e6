/*
 * Runs the 3D UI camera as a three-state machine whose entries play the "main", "boxAppear" and
 * "boxOpen" clips, and layers a short random shake on CamRoot every frame. Awake registers the
 * states, caches the Camera and zeroes the noise, so Start can enter Main, whose entry reads that
 * camera. StartCamShake arms a shake that Update plays out after the state machine ticks.
 */
using UnityEngine;

using DALTETEC.Core;
using System;

public class UICamera3DManager : Manager<UICamera3DManager>
{
    [SerializeField]
    private Animation camAnim;

    [SerializeField]
    private Transform CamRoot;

    private FSMObject<UICamera3DManager, UICamera3DState> fsm;

    private Vector3 camSourceNoise;
    private Vector3 camTargetNoise;

    private Camera UI3Dcamera;

    public enum UICamera3DState
    {
        Main = 0,
        BoxAppear,
        BoxOpen,
    }

    public void OnMain()
    {
        fsm.State = UICamera3DState.Main;
        // Entering Main through this call cancels any running shake and zeroes both offsets.
        ResetCamNoise();
    }

    public void OnBoxAppear()
    {
        fsm.State = UICamera3DState.BoxAppear;
    }

    public void OnBoxOpen()
    {
        fsm.State = UICamera3DState.BoxOpen;
    }

    #region [Camera Effects]

    public enum CamShakeType { soft = 0, hard }

    private float sourceNoiseStrength, targetNoiseStrength;
    private float camShakeDuration;
    private float camShakeStartTime;
    private float sourceNoiseStrengthMax, targetNoiseStrengthMax;

    public void StartCamShake(CamShakeType camShakeType)
    {
        if (camShakeType == CamShakeType.soft)
        {
            camShakeStartTime = TimeManager.time;
            camShakeDuration = 0.15f;
            sourceNoiseStrength = 0.0125f;
            targetNoiseStrength = 0.0140f;
            // Amplitude is capped at half the strength. A new call restarts the timer, replacing a
            // shake in progress.
            targetNoiseStrengthMax = targetNoiseStrength * 0.5f;
            sourceNoiseStrengthMax = sourceNoiseStrength * 0.5f;
        }
        else if (camShakeType == CamShakeType.hard)
        {
            camShakeStartTime = TimeManager.time;
            camShakeDuration = 0.25f;
            sourceNoiseStrength = 0.020f;
            targetNoiseStrength = 0.0240f;
            targetNoiseStrengthMax = targetNoiseStrength * 0.5f;
            sourceNoiseStrengthMax = sourceNoiseStrength * 0.5f;
        }
    }

    private void ResetCamNoise()
    {
        camSourceNoise = Vector3.zero;
        camTargetNoise = Vector3.zero;
        // A start time of -1 marks that no shake is running; UpdateCamNoise only animates while it
        // is positive.
        camShakeStartTime = -1;
    }

    private void UpdateCamNoise()
    {
        if (camShakeStartTime > 0)
        {
            // Phase runs from 0 to 1 over the duration. The curve rises to 1 at phase 0.5 and
            // falls back to 0, so with the cap the amplitude holds its maximum from phase 0.25 to
            // 0.75. Soft example: 0.075 s in, phase 0.5, curve 1, source amplitude min(0.0125,
            // 0.00625) = 0.00625.
            var camShakingPhase = (TimeManager.time - camShakeStartTime) / camShakeDuration;

            if (camShakingPhase >= 1.0f)
            {
                camShakingPhase = 1.0f;
                camShakeStartTime = -1f;
            }

            var camShakingCurve = camShakingPhase > 0.5f ? (1 - camShakingPhase) / 0.5f : camShakingPhase * 2f;

            // Each frame picks a new random direction and eases toward it at deltaTime * 9, which
            // smooths the jitter.
            camSourceNoise = Vector3.Lerp(camSourceNoise, UnityEngine.Random.onUnitSphere * Mathf.Min(sourceNoiseStrength * camShakingCurve, sourceNoiseStrengthMax), TimeManager.deltaTime * 9);
            camTargetNoise = Vector3.Lerp(camTargetNoise, UnityEngine.Random.onUnitSphere * Mathf.Min(targetNoiseStrength * camShakingCurve, targetNoiseStrengthMax), TimeManager.deltaTime * 9);
        }

        //
        // 3D Camera transformation
        //
        CamRoot.transform.position = camSourceNoise;
        // Runs every frame, shake or not: CamRoot sits at the noise offset and aims one unit along
        // this object's forward, nudged by the target noise.
        CamRoot.transform.LookAt(transform.position + transform.forward + camTargetNoise, transform.up);
    }

    #endregion

    private void OnDoNothing(UICamera3DManager cam)
    {

    }

    private void OnMainEnter(UICamera3DManager cam)
    {
        camAnim.Play("main");

        UIManager.Instance.Fader.ClearFade();

        // On screens narrower than 1:2 the view widens by 8 degrees; OnMainExit subtracts the same
        // amount, so repeated entries do not add up.
        if (UI3Dcamera.aspect < 0.5f)
            UI3Dcamera.fieldOfView += 8.0f;
    }

    private void OnMainExit(UICamera3DManager cam)
    {
        if (UI3Dcamera.aspect < 0.5f)
            UI3Dcamera.fieldOfView -= 8.0f;
    }

    private void OnBoxAppearEnter(UICamera3DManager cam)
    {
        camAnim.Play("boxAppear");
    }

    private void OnBoxOpenEnter(UICamera3DManager cam)
    {
        camAnim.Play("boxOpen");
    }

    protected override void Awake()
    {
        base.Awake();

        fsm.AddState(UICamera3DState.Main, OnMainEnter, OnDoNothing, OnDoNothing, OnMainExit);
        fsm.AddState(UICamera3DState.BoxAppear, OnBoxAppearEnter, OnDoNothing, OnDoNothing, OnDoNothing);
        fsm.AddState(UICamera3DState.BoxOpen, OnBoxOpenEnter, OnDoNothing, OnDoNothing, OnDoNothing);

        UI3Dcamera = camAnim.GetComponent<Camera>();
        ResetCamNoise();
    }

    private void Start()
    {
        fsm.State = UICamera3DState.Main;
    }

    private void Update()
    {
        fsm.Update();

        UpdateCamNoise();
    }

}
