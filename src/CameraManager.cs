/*
 * Places the main camera under a container, attaches it to a GameCamera that follows the player's
 * ball, and runs a small state machine that switches between normal gameplay and an aerial view.
 * Start calls Initialize, which must finish before the rotation and auto-tracking members are
 * used, because it assigns gameCamera, the active rotation settings and cameraAutoTracking. Update
 * ticks the state machine every frame, and in the Aereal state the camera's local position eases
 * away from the base position captured in Initialize. Rotation requests from input go to the
 * camera's CameraRotator, which is tuned from one RotationSettings entry chosen by input type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DALTETEC.Core;

public class CameraManager : Manager<CameraManager> {
    // INSPECTOR
    public Camera                       MainCamera;
    public Transform                    CameraContainer;
    public CameraShake                  CameraShake;
    [Header("GameCAmeraConfig")]
    public List<CameraRotationSettings> RotationSettings;
    // PRIVATES
    private FSMObject<CameraManager, GameplaycameraState> GamePlayCameraFSM;
    private GameObject                                    GameplayMainTarget;
    private GameCamera                                    gameCamera;
    private CameraAutoTracking                            cameraAutoTracking;
    private CameraPath                                    cameraPath;
    /// <summary>
    /// Fallback offset, replaced in Initialize by the game constants value whenever a GameManager
    /// exists.
    /// </summary>
    private Vector3                                       CameraPositionOffset = new Vector3(0, 1.9f, -2.4f);
    /// <summary>
    /// Camera local position captured once in Initialize; the aerial state adds its offset to this
    /// fixed base, so the target does not drift while the camera moves.
    /// </summary>
    private Vector3                                       originalPosition;
    private bool                                          isShaking;
    public  CameraRotationSettings                        currentCamRotationSettings;
    public  GameCamera                                    GameCamera
    {
        get { return gameCamera; }
        // The setter is empty, so assignments are discarded and the value only changes through
        // Initialize.
        private set { }
    }
    public CameraAutoTracking AutoTracking
    {
        get { return cameraAutoTracking; }
    }
    public bool EnableCameraRotation
    {
        get
        {
            // Stored in PlayerPrefs so it persists between sessions; a missing key reads as 1, so
            // rotation defaults to enabled.
            return PlayerPrefs.GetInt("EnableCameraRotation", 1) > 0;
        }
        set
        {
            PlayerPrefs.SetInt("EnableCameraRotation", value ? 1 : 0);
            PlayerPrefs.Save();
            // AutoTracking is only assigned at the end of Initialize, so this setter needs
            // Initialize to have run first.
            if (value)
            {
                AutoTracking.enabled = true;
            }
            else
            {
                AutoTracking.enabled = false;
            }
        }
    }
    
    public bool IsBackgroundCameraDisabledDebug {
        get;
        set;
    }
    /// <summary>
    /// When set, player spawns no longer turn the camera container.
    /// </summary>
    public bool OverrideInLuckyShotMode {
        get;
        set;
    }
    
    #region INTERNALS
    protected override void Awake() {
        base.Awake();

        // Only Gameplay and Aereal get callbacks; OnDoNothing fills the third slot for both, and
        // Cutcene has no state registered here.
        GamePlayCameraFSM.AddState(GameplaycameraState.Gameplay, OnGamePlayEnter, OnGamePlayExec, OnDoNothing, OnGamePlayExit);
        GamePlayCameraFSM.AddState(GameplaycameraState.Aereal,   OnAerealEnter,   OnAerealExec,   OnDoNothing, OnAerealExit);

        // Replaces any CameraShake assigned in the inspector with the first one found on this
        // object or its children.
        CameraShake = GetComponentInChildren<CameraShake>();
    }
    private void Start() {
        Initialize();

        if (GameManager.Instance != null) {
            // Subscribed after Initialize and removed again in OnDestroy, so a destroyed manager
            // is not called on later spawns.
            GameManager.Instance.ThePlayer.Spawned += OnPlayer_Spawn;
        }
    }
    private void Update() {
        GamePlayCameraFSM.Update();
    }
    protected override void OnDestroy() {
        base.OnDestroy();

        if (GameManager.Instance != null) {
            GameManager.Instance.ThePlayer.Spawned -= OnPlayer_Spawn;
        }
    }
    #endregion
    public void Initialize() {
        if (MainCamera == null) {
            MainCamera = Camera.main;
        }


        if (GameManager.Instance) {
            CameraPositionOffset = GameConstants.Instance.GameConstantsSO.CameraPositionOffset;
        }

        // Parenting the camera to the container means turning the container swings the camera
        // around the ball at the configured offset.
        MainCamera.transform.parent        = CameraContainer.transform;
        MainCamera.transform.localPosition = CameraPositionOffset;

        gameCamera = MainCamera.GetComponent<GameCamera>();

        // Makes sure a GameCamera exists even when the camera object was set up without one.
        if (gameCamera == null) {
            gameCamera = MainCamera.gameObject.AddComponent<GameCamera>();
        }

        if (GameplayMainTarget == null) {
            if (GameManager.Instance) {
                GameplayMainTarget = GameManager.Instance.ThePlayer.BallGfxTransform.gameObject;
            } else {
                // Without a GameManager, the ball comes from the first GolfPlayer found in the
                // scene.
                GameplayMainTarget = FindObjectOfType<GolfPlayer>().BallGfxTransform.gameObject;
            }
        }

        gameCamera.InitializeGameplayCamera(GameplayMainTarget);
         
        if(InputsManager.Instance != null) {
            // RotationSettings must hold at least two entries: index 0 for circle input and index
            // 1 for every other input type.
            if (InputsManager.Instance.CurrentInputType == InputsManager.CameraInputType.Circle) {
                currentCamRotationSettings = RotationSettings[0];
                gameCamera.CameraRotator.SetDefaultParameter(currentCamRotationSettings);
            } else {
                currentCamRotationSettings = RotationSettings[1];
                gameCamera.CameraRotator.SetDefaultParameter(currentCamRotationSettings);
            }
        }

        // Captured after the camera has been placed at the offset; CameraGoAway receives the same
        // base.
        originalPosition = gameCamera.transform.localPosition;

        if (GetComponentInChildren<CameraGoAway>()) {
            GetComponentInChildren<CameraGoAway>().OriginalMainCameraLocalPosition = originalPosition;
        }

        // Gameplay's registered enter callback enables input.
        GamePlayCameraFSM.State = GameplaycameraState.Gameplay;

        cameraAutoTracking = GetComponentInChildren<CameraAutoTracking>();
    }
    private void OnPlayer_Spawn(Vector3 direction) {
        if (!OverrideInLuckyShotMode) {
            // Turns the whole rig to face the spawn direction; the camera follows because it is
            // parented to the container.
            CameraContainer.forward = direction;
        }
    }
    #region CAMERA_ROTATION
    public void UpdateCameraRotationAngle(float angle, float direction, float touchSpeed) {
        gameCamera.CameraRotator.UpdateCameraRotationAngle(angle, direction, touchSpeed);
    }
    public void UpdateCameraRotationWhileAiming(float value) {
        gameCamera.CameraRotator.UpdateCameraRotationWhileAiming(value);
    }
    #endregion

    public GameplaycameraState GetGameCameraState() {
        return GamePlayCameraFSM.State;
    }
    public void SetGameCameraState(GameplaycameraState state) {
        GamePlayCameraFSM.State = state;
    }
    public void SetGameplayCameraEnabled(bool enabled) {
        MainCamera.enabled = enabled;
    }
    public void PreRenderScene(Vector3 pos) {
        StartCoroutine(PreRenderCoroutine(pos));
    }

    /// <summary>
    /// Places the camera at pos, looking straight down, with a far clip of 3000. It lets one frame
    /// finish rendering, then restores the clip plane, local position and local rotation. The
    /// camera is left disabled at the end, whatever its state was before the call.
    /// </summary>
    IEnumerator PreRenderCoroutine(Vector3 pos) {
        float        far      = MainCamera.farClipPlane;
        Vector3      localPos = MainCamera.transform.localPosition;
        Quaternion   localRot = MainCamera.transform.localRotation;

        MainCamera.enabled                 = true;
        MainCamera.transform.position      = pos;
        MainCamera.transform.LookAt(pos - Vector3.up);
        MainCamera.farClipPlane            = 3000;

        // The restore has to wait until the end of the frame so that the frame renders with the
        // temporary settings.
        yield return new WaitForEndOfFrame();
        MainCamera.farClipPlane            = far;
        MainCamera.transform.localPosition = localPos;
        MainCamera.transform.localRotation = localRot;
        MainCamera.enabled                 = false;
    }


    #region FSM
    #region NOTHING
    private void OnDoNothing(CameraManager camManager) { }
    #endregion
    #region GAMEPLAY
    private void OnGamePlayEnter(CameraManager camManager) {
        // InputsManager.Instance is used here without the null check applied in Initialize.
        InputsManager.Instance.SetInputEnabled(true);
    }
    private void OnGamePlayExec(CameraManager camManager) {

    }
    private void OnGamePlayExit(CameraManager camManager) {

    }
    #endregion


    /// <summary>
    /// These pass-through accessors read and write the slow-movement tuning that CameraRotator uses
    /// in its FixedUpdate.
    /// </summary>
    public void SetMinAngleRotator(float value)
    {
        gameCamera.CameraRotator.minAngleThreshold = value;
    }

    public void SetPercentageRotator(float value)
    {
        gameCamera.CameraRotator.minPercentageThreshold = value;
    }

    public void EnableSlowMovementCheckRotator(bool value)
    {
        gameCamera.CameraRotator.SlowMovementCheched = value;
    }
    public float GetMinAngleRotator()
    {
        return gameCamera.CameraRotator.minAngleThreshold;
    }

    public float GetPercentageRotator()
    {
        return gameCamera.CameraRotator.minPercentageThreshold;
    }

    public bool IsSlowMovementCheckRotatorEnabled()
    {
        return gameCamera.CameraRotator.SlowMovementCheched;
    }
    #region AEREAL
    private void OnAerealEnter(CameraManager camManager) {

    }

    /// <summary>
    /// Runs every frame while the state machine is in Aereal.
    /// </summary>
    private void OnAerealExec(CameraManager camManager) {
        if (GameCamera == null) return;

        Vector3 positionOffset = GameConstants.Instance.GameConstantsSO.GoToAirAfterHole_Position;

        // During a lucky shot, while the ball is not yet in the hole, the camera heads for a
        // different offset.
        if (GameManager.Instance 
         && GameManager.Instance.CurrentGameState   == GameState.GameStateTypes.PlayingLuckyShot 
         && !GameManager.Instance.ThePlayer.IsInHole)
        {
            positionOffset = GameConstants.Instance.GameConstantsSO.GoToAirAfterHoleTarget_Position;
        }

        Vector3 camTargetPos = originalPosition + positionOffset;
        Quaternion camTargetRot = Quaternion.identity;

        float lerpSpeed = GameConstants.Instance.GameConstantsSO.GoToAirAfterHole_lerpSpeed;


        var cameraTransform = gameCamera.transform;
        // A frame-scaled Lerp closes a fixed fraction of the remaining gap each frame, so the
        // approach slows near the target; for example, lerpSpeed 3 at 60 frames per second covers
        // 5% of the remaining distance per frame. When deltaTime times lerpSpeed reaches 1, the
        // camera snaps to the target.
        cameraTransform.localPosition = Vector3.Lerp( cameraTransform.localPosition, camTargetPos, Time.deltaTime * lerpSpeed );
    }

    private void OnAerealExit(CameraManager camManager) {

    }
    #endregion
    /// <summary>
    /// Cutcene has no callbacks registered in Awake.
    /// </summary>
    public enum GameplaycameraState {
        Gameplay         = 0,
        Aereal           = 1,
        Cutcene          = 2
    }

    [System.Serializable]
    public struct CameraRotationSettings
    {
        public string Name;
        public float FriciotnMult;
        public float MaxSpeed;
        public float SpeedMult;
    }
    #endregion
}
