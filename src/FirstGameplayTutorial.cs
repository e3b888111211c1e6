/*
 * Runs the first playable hole of the tutorial and then sends the player into a real match.
 * OnStep(0) waits for IsLocked to clear, sets up a practice game and loads one hole. The
 * StageManager load event leads to OnHoleLoaded, which starts the game and a scripted camera
 * flight from cameraStartPlaceholder to the ball. Player events then drive the flags hasShot,
 * hasScored and waitingForRespawn, which Update reads each frame to show or hide the drag hint.
 * Scoring leads to a tap-to-continue prompt and then to OnScoredCoroutineOnTouch, which picks the
 * follow-up mode, makes sure its holes are downloaded and opens matchmaking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirstGameplayTutorial : TutorialState
{
    /// <summary>
    /// Chooses the match that follows the tutorial: Classic leads to tier 1 with standard gameplay,
    /// and any other value leads to tier 2 with rush gameplay.
    /// </summary>
    public enum GameMode
    {
        Classic,
        Rush
    }

    [Header("Game Parameters")]
    [SerializeField] GameMode gameModeAfterTutorial = GameMode.Rush;
    [SerializeField] int tutorialTierID = 1;
    [SerializeField] int tutorialHoleID;
    /// <summary>
    /// Camera flight speed, in world units per second, while the camera is farthest from the ball;
    /// it blends down toward endCameraSpeed as the camera nears the ball.
    /// </summary>
    [SerializeField] float startCameraSpeed = 8.0f;
    [SerializeField] float endCameraSpeed = 2.0f;
    /// <summary>
    /// Start position and rotation of the intro camera flight; PrepareCameraMovement reads it on
    /// every frame of the flight.
    /// </summary>
    [SerializeField] Transform cameraStartPlaceholder;

    /// <summary>
    /// PrepareTutorial polls this every frame and goes no further while it is true.
    /// </summary>
    public static bool IsLocked = true;

    UITutorialIngamePage tutorialUI;
    /// <summary>
    /// Set by OnShot and cleared by OnStop after a miss; while it is true, Update leaves the hint
    /// alone and OnStop treats a stop as the end of a shot.
    /// </summary>
    bool hasShot;
    bool hasScored;
    /// <summary>
    /// True from OnEnter until the camera flight ends; Update hides the hint while it is set.
    /// </summary>
    bool waitingForRespawn;
    bool respawned;

    /// <summary>
    /// Set in Awake so the static SimulateOnScoredCoroutineOnTouch can reach a component; with
    /// several instances, the last one to wake is used.
    /// </summary>
    static FirstGameplayTutorial instance;

    protected void Awake()
    {
        instance = this;
    }
    public override void OnEnter()
    {
        // The flags are reset on every entry so that a repeated tutorial does not inherit the
        // previous run's shot or score.
        hasShot = false;
        hasScored = false;
        waitingForRespawn = true;
        respawned = false;

        // These subscriptions are undone in OnQuittingTutorial, which both OnExit and OnInterrupt
        // call, so handlers do not pile up over repeated entries.
        GameManager.Instance.ThePlayer.Shot += OnShot;
        GameManager.Instance.ThePlayer.Stopped += OnStop;
        GameManager.Instance.ThePlayer.Spawned += OnSpawned;
        GameManager.Instance.ThePlayer.BeginHoleReached += OnHole;

        StageManager.Instance.AllHolesLoaded += OnAllHolesLoaded;
    }

    public override void OnExit()
    {
        GolfAnalytics.Instance.OnTutorialStateDone();
        OnQuittingTutorial();

        UIManager.Instance.Hide<UILoadingScreen>();
    }

    public override void OnInterrupt()
    {
        // Stops the intro, scoring and download coroutines before the game is quit, so none of
        // them touches the game or the UI afterwards.
        StopAllCoroutines();
        GameManager.Instance.QuitGameForTutorial();

        OnQuittingTutorial();

        UIManager.Instance.Hide<UILoadingScreen>();
    }

    public override void OnStep(int step)
    {
        // Only step 0 has work here; the rest of the flow is driven by player and stage events.
        if (step == 0)
        {
            FirstStep();
        }
    }

    /// <summary>
    /// Restores the input, camera rotation and camera movement that the tutorial disables along the
    /// way, and removes every handler added in OnEnter.
    /// </summary>
    void OnQuittingTutorial()
    {
        UIManager.Instance.Hide<UITutorialIngamePage>();
        Manager<InputsManager>.Instance.SetInputEnabled(true);
        Manager<CameraManager>.Instance.GameCamera.CameraRotator.SetRotationOnInputEnabled(true);
        Manager<CameraManager>.Instance.GameCamera.CameraPosition.CanMove = true;

        GameManager.Instance.ThePlayer.Shot -= OnShot;
        GameManager.Instance.ThePlayer.Stopped -= OnStop;
        GameManager.Instance.ThePlayer.Spawned -= OnSpawned;
        GameManager.Instance.ThePlayer.BeginHoleReached -= OnHole;

        StageManager.Instance.AllHolesLoaded -= OnAllHolesLoaded;
    }

    void FirstStep()
    {
        StartCoroutine(PrepareTutorial());
    }

    IEnumerator PrepareTutorial()
    {
        // Checked once per frame; the load below starts only after IsLocked becomes false.
        while (IsLocked)
            yield return null;
        
        GameManager.Instance.ClearPlayers();
        // Resets the player to index 0 with its own user id and its first start position before
        // the hole is loaded.
        GameManager.Instance.ThePlayer.InitializeThePlayer(0, GameManager.Instance.ThePlayer.UserId);
        GameManager.Instance.ThePlayer.SetStartPosition(0);

        GameManager.Instance.CurrentSelectedTierId = tutorialTierID;
        GameManager.Instance.SelectedGameplayType = GameManager.GameplayTypes.practice;
        EnvAndHolesDownloadsManager.Get().SetCustomErrorPointsCriteriaTutorial();

        // Loads a one-hole stage; completion arrives later through AllHolesLoaded and
        // OnAllHolesLoaded.
        StageManager.Instance.Load("forest", new int[] { tutorialHoleID });
    }

    void OnAllHolesLoaded(bool success)
    {
        // On a failed load nothing further is started.
        if (success)
        {
            StartCoroutine(OnHoleLoaded());
            StageDownloadHelper.PreloadFirstHolesForTutorial();
        }
    }

    IEnumerator PrepareCameraMovement()
    {
        // Input stays off for the whole flight, so the player cannot drag the ball or the camera
        // while it animates.
        Manager<InputsManager>.Instance.SetInputEnabled(false);

        Manager<CameraManager>.Instance.GameCamera.CameraPosition.transform.position = cameraStartPlaceholder.position;
        // CanMove false holds the camera where this coroutine places it; it is set back to true
        // once the flight ends.
        Manager<CameraManager>.Instance.GameCamera.CameraPosition.CanMove = false;

        yield return null;

        var targetRot = Quaternion.identity;
        var targetPos = Vector3.zero;

        // Without a current hole or player, the target stays at the origin with identity rotation.
        if (StageManager.Instance.CurrentHole && GameManager.Instance.ThePlayer)
        {
            targetRot = Quaternion.LookRotation(
                ExtensionMethods.XZLookDirection(
                    GameManager.Instance.ThePlayer.BallRigidbody.transform.position,
                    StageManager.Instance.CurrentHole.FlagPlaceholder.transform.position));

            targetPos = GameManager.Instance.ThePlayer.BallRigidbody.transform.position;
        }

        // maxDistance is the straight-line distance from the start to the ball; if it is zero, the
        // loop below does not run and the camera snaps straight to the target.
        var maxDistance = Vector3.Distance(Manager<CameraManager>.Instance.GameCamera.CameraPosition.transform.position, GameManager.Instance.ThePlayer.BallRigidbody.transform.position);
        var distance = maxDistance;

        // distance / maxDistance runs from 1 down to 0, so position and rotation blend from the
        // placeholder toward the ball. Example: with maxDistance 20 and distance 10 the blend is
        // 0.5 and the speed is 5 with the defaults 8 and 2, so the camera starts fast and slows as
        // it arrives.
        while (distance > 0.0f)
        {
            // lerp position and rotation
            Manager<CameraManager>.Instance.GameCamera.CameraPosition.transform.position
                = Vector3.Lerp(
                    targetPos,
                    cameraStartPlaceholder.position,
                    distance / maxDistance);

            Manager<CameraManager>.Instance.GameCamera.CameraRotator.transform.rotation
                = Quaternion.Slerp(
                    targetRot,
                    cameraStartPlaceholder.rotation,
                    distance / maxDistance);

            var speed = Mathf.Lerp(endCameraSpeed, startCameraSpeed, distance / maxDistance);

            Manager<InputsManager>.Instance.SetInputEnabled(false);

            yield return null;

            // The last step can push distance below zero; the lines after the loop then place the
            // camera exactly on target.
            distance -= Time.deltaTime * speed;
        }

        // make sure it ends exactly at the player
        Manager<CameraManager>.Instance.GameCamera.CameraPosition.transform.position = targetPos;
        Manager<CameraManager>.Instance.GameCamera.CameraRotator.transform.rotation = targetRot;
        // Rotation from input stays off until OnStop after a missed shot, the switch to
        // matchmaking, or leaving the tutorial.
        Manager<CameraManager>.Instance.GameCamera.CameraRotator.SetRotationOnInputEnabled(false);

        Manager<InputsManager>.Instance.SetInputEnabled(true);
        Manager<CameraManager>.Instance.GameCamera.CameraPosition.CanMove = true;
        // Clearing this lets Update show the drag hint from now on.
        waitingForRespawn = false;
        tutorialUI.DisplayMessage(LocalizationManager.Instance.GetLocaleString("tutorial_drag_ball"));
        tutorialUI.DisplayHandAnim();
    }

    void OnShot()
    {
        // Hides the prompt as soon as the ball leaves; Update stops redrawing it because hasShot
        // is now true.
        tutorialUI.HideMessage();
        tutorialUI.HideHandAnim();
        hasShot = true;
        respawned = false;
    }

    void OnSpawned(Vector3 position)
    {
        respawned = true;
    }

    void OnStop()
    {
        // Stops that happen before any shot, such as the ball settling after a spawn, are ignored.
        if (!hasShot)
            return;

        // Reports every finished shot and passes whether it scored.
        GolfAnalytics.Instance.OnTutorialFirstGamePlayShot(hasScored);

        // After a score the flow continues in OnScoredCoroutine, so the prompt is not reset here.
        if (hasScored)
            return;

        // Clearing hasShot lets Update show the drag hint again for the next attempt.
        hasShot = false;
        tutorialUI.HideHandAnim();
        Manager<CameraManager>.Instance.GameCamera.CameraRotator.SetRotationOnInputEnabled(true);
    }

    IEnumerator OnStopCoroutine()
    {
        if (!respawned)
        {
            Manager<InputsManager>.Instance.SetInputEnabled(false);

            yield return new WaitForSeconds(0.4f);

            if (UIManager.Instance.Fader != null)
                UIManager.Instance.Fader.FadeOut(0.5f, Color.white);

            GameManager.Instance.MovePlayersToStartPositionInCurrentHole();
        }
        yield return new WaitForSeconds(0.3f);

        Manager<InputsManager>.Instance.SetInputEnabled(true);
        waitingForRespawn = false;

        if (hasShot)
            yield break;

        //this player did not reach the hole, display the tip
        Vector3 playerPos = GameManager.Instance.ThePlayer.BallRigidbody.transform.position;
        Vector3 holePos = GameManager.Instance.ThePlayer.CurrentHole.GetHolePos();
        float distFromHole = Vector3.Distance(playerPos, holePos);
        float perfectShotThreshold = GameConstants.Instance.GameConstantsSO.ShotPowerByDistanceCurve0.Evaluate(distFromHole);

        if (Manager<InputsManager>.Instance.InputBall.CurrentShootPower < perfectShotThreshold)
        {
            tutorialUI.DisplayMessage(LocalizationManager.Instance.GetLocaleString("tutorial_shot_failed_low"));
        }
        else
        {
            tutorialUI.DisplayMessage(LocalizationManager.Instance.GetLocaleString("tutorial_shot_failed_high"));
        }

        tutorialUI.DisplayHandAnim();
    }

    void OnHole()
    {
        // Once this is set, a later OnStop returns right after its analytics call.
        hasScored = true;
        tutorialUI.HideHandAnim();
        StartCoroutine(OnScoredCoroutine());
    }

    IEnumerator OnScoredCoroutine()
    {
        Manager<InputsManager>.Instance.SetInputEnabled(false);

        // Waits 1.6 s, shows the message, then waits 0.5 s more before offering tap to continue.
        yield return new WaitForSeconds(1.6f);

        tutorialUI.DisplayMessage(LocalizationManager.Instance.GetLocaleString("tutorial_real_match"));

        yield return new WaitForSeconds(0.5f);

        tutorialUI.DisplayTapToContinue();

        // Polls once per frame until the primary mouse button is held, which ends the wait.
        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                break;
            }

            yield return null;
        }

        StartCoroutine(OnScoredCoroutineOnTouch());
    }

    /// <summary>
    /// Lets other code skip the tap prompt and run the end-of-tutorial transition on the component
    /// stored in instance.
    /// </summary>
    public static void SimulateOnScoredCoroutineOnTouch()
    {
        instance.StartCoroutine(instance.OnScoredCoroutineOnTouch());
    }

    public IEnumerator OnScoredCoroutineOnTouch()
    {
        // Leaves the tutorial game before the next tier and gameplay type are picked.
        GameManager.Instance.QuitGameForTutorial();

        if (gameModeAfterTutorial == GameMode.Classic)
        {
            GameManager.Instance.CurrentSelectedTierId = 1;
            GameManager.Instance.SelectedGameplayType = GameManager.GameplayTypes.standard;
        }
        else
        {
            GameManager.Instance.CurrentSelectedTierId = 2;
            GameManager.Instance.SelectedGameplayType = GameManager.GameplayTypes.rush;
        }

        // Collects every hole of difficulty 1 in the tier's environment; the bundles for these
        // holes must be present before matchmaking.
        List<int> holesList = new List<int>();
        int envId = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[GameManager.Instance.CurrentSelectedTierId].Environment;
        var holelist = ConfigurationManager.Instance.HolesConfigs.GetHoleConfigsByEnvId(envId);
        foreach (var h in holelist)
        {
            if (h.Difficulty == 1)
            {
                holesList.Add(h.ID);
            }
        }
        // Both download managers must report the environment and the holes as ready; otherwise
        // downloads start and a loading screen tracks them.
        bool areReady = EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(envId, holesList, true) &&
            MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloaded(envId, holesList);
        if (!areReady)
        {
            EnvAndHolesDownloadsManager.Get().SetCustomErrorPointsCriteriaTutorial();
            EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(envId, holesList);
            MonkeyDatabasesDownloadManager.Get().StartDownloadAssetBundles(envId, holesList);

            UILoadingScreen loadingScreen = UIManager.Instance.Show<UILoadingScreen>();
            // Polled each frame until both managers are done, feeding the combined progress to the
            // loading screen.
            while (!EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(envId, holesList, true) ||
                !MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloaded(envId, holesList))
            {
                loadingScreen.LoadingUpdate(EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgressWithMonkeys(envId));
                yield return null;
            }
            loadingScreen.LoadingEnd();
        }

        OnEnterGameQueue.Send(GameManager.Instance.CurrentSelectedTierId);

        UIManager.Instance.Show<UIMatchmaking>();
        Manager<InputsManager>.Instance.SetInputEnabled(true);
        Manager<CameraManager>.Instance.GameCamera.CameraRotator.SetRotationOnInputEnabled(true);
        // Advances the tutorial past this state once matchmaking is shown.
        TutorialManager.Instance.Step();
    }

    IEnumerator OnHoleLoaded()
    {
        // tutorialUI is fetched here; the camera flight and the player handlers use it afterwards.
        tutorialUI = UIManager.Instance.Get<UITutorialIngamePage>();

        // Snaps the fader fully in, waits 0.2 s, then fades out over 0.2 s to reveal the hole.
        UIManager.Instance.Fader.FadeIn(0.0f);
        yield return new WaitForSeconds(0.2f);
        UIManager.Instance.Fader.FadeOut(0.2f);

        UIManager.Instance.Hide<UILoadingScreen>();

        GameManager.Instance.StartGameTutorial();
        StartCoroutine(PrepareCameraMovement());
        UIManager.Instance.Show<UITutorialIngamePage>();
    }

    void Update()
    {
        // Skips frames until the input manager exists and the hole is loaded, and does nothing
        // while a shot is in flight or waiting for its stop.
        if (Manager<InputsManager>.Instance == null)
            return;

        if (!StageManager.Instance.HoleLoaded)
            return;

        if (hasShot)
            return;

        // && binds tighter than ||, so the hint hides while the ball is dragged, while
        // waitingForRespawn is set, or while the camera is dragged with rotation input enabled;
        // otherwise the hand animation is shown.
        if (Manager<InputsManager>.Instance.InputBall.IsDragging || waitingForRespawn 
            || Manager<InputsManager>.Instance.InputCameraCircle.IsDragging && Manager<CameraManager>.Instance.GameCamera.CameraRotator.IsRotationOnInputEnabled)
        {
            tutorialUI.HideHandAnim();
            tutorialUI.HideMessage();
        }
        else
        {
            tutorialUI.DisplayHandAnim();
        }
    }
}
