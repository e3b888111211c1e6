/*
 * Guides the player through a timed box: from a reward screen to the main page, through unlocking
 * the box and waiting out its timer, to opening it. The tutorial step index maps onto BoxStep, and
 * OnStep turns each step into a layout of hand animation, message, gray areas and raycast toggles
 * on UITutorial. Steps advance through UI page show and hide events, through Update polling for a
 * ready box, and through static hooks that other screens call. With no full box slots, entering or
 * stepping ends all tutorials instead. After an interruption, the next entry resyncs the step from
 * the box's state through OnMainShown rather than stepping automatically.
 */
using UnityEngine;
using TorroLor.MUGOlf;

public class TimedBoxTutorial : TutorialState
{
    /// <summary>
    /// The values are step indices 0 to 6 in this order; OnMainShown and OnOpenBoxPageShown compare
    /// steps numerically, so reordering changes which jumps they make.
    /// </summary>
    enum BoxStep
    {
        StartReward,
        RewardToMain,
        OnBoxInMain,
        OpenedBoxPopup,
        OnBoxUnlocked,
        OnBoxReady,
        OnBoxOpened
    }

    UITutorial uiTutorial;
    UIMain uiMain;
    UIUnlockBoxPopup unlockBoxPopup;
    UIOpenBoxPage openBoxPage;
    /// <summary>
    /// The box the tutorial follows; OnMainShown reads its state to decide how far to jump.
    /// </summary>
    TimedBox tutorialBox;
    /// <summary>
    /// Set by OnInterrupt and read, then cleared, on the next OnEnter.
    /// </summary>
    bool wasInterrupted;

    public override void OnEnter()
    {
        // Runs before any UI is fetched, so with no full slot nothing is subscribed.
        if (CheckAndQuitIfNoTimedBoxes())
        {
            return;
        }

        tutorialBox = Manager<BoxesManager>.Instance.GetTutorialTimedBox();
        uiTutorial = UIManager.Instance.Show<UITutorial>();
        uiMain = UIManager.Instance.Get<UIMain>();
        unlockBoxPopup = UIManager.Instance.Get<UIUnlockBoxPopup>();
        openBoxPage = UIManager.Instance.Get<UIOpenBoxPage>();

        uiMain.ShowStart += OnMainShown;
        unlockBoxPopup.ShowStart += OnUnlockBoxPopupShown;
        unlockBoxPopup.HideStart += OnUnlockBoxPopupHidden;
        openBoxPage.ShowStart += OnOpenBoxPageShown;

        // A resumed run does not auto-step; calling OnMainShown directly jumps to the step that
        // matches the box's state. Example: if the run was interrupted at step 3 and the box is
        // now waiting, it goes to OnBoxUnlocked.
        if (wasInterrupted)
        {
            autoStepWhenEntered = false;
            wasInterrupted = false;

            OnMainShown(uiMain);
        }
        else
        {
            autoStepWhenEntered = true;
        }
    }

    public override void OnExit()
    {
        GolfAnalytics.Instance.OnTutorialStateDone();
        OnQuittingTutorial();
    }

    public override void OnInterrupt()
    {
        wasInterrupted = true;
        OnQuittingTutorial();
    }


    public override void OnStep(int step)
    {
        if (CheckAndQuitIfNoTimedBoxes())
        {
            return;
        }

        // Casts the raw step to BoxStep; values outside the enum match no branch and change
        // nothing.
        if ((BoxStep)step == BoxStep.StartReward)
        {
            StartInReward();
        }
        else if ((BoxStep)step == BoxStep.RewardToMain)
        {
            GotoMain();
        }
        else if ((BoxStep)step == BoxStep.OnBoxInMain)
        {
            ShowHandOnBox();
        }
        else if ((BoxStep)step == BoxStep.OpenedBoxPopup)
        {
            ShowUnlockClick();
        }
        else if ((BoxStep)step == BoxStep.OnBoxUnlocked)
        {
            OnBoxUnlocked();
        }
        else if ((BoxStep)step == BoxStep.OnBoxReady)
        {
            SetupForClickOnBox();
        }
        else if ((BoxStep)step == BoxStep.OnBoxOpened)
        {
            PrepareForOpeningBox();
        }
    }

    /// <summary>
    /// Hides the overlay and undoes the subscriptions made in OnEnter; both OnExit and OnInterrupt
    /// call it.
    /// </summary>
    void OnQuittingTutorial()
    {
        UIManager.Instance.Hide<UITutorial>();
        uiMain.ShowStart -= OnMainShown;
        unlockBoxPopup.ShowStart -= OnUnlockBoxPopupShown;
        unlockBoxPopup.HideStart -= OnUnlockBoxPopupHidden;
        openBoxPage.ShowStart -= OnOpenBoxPageShown;
    }

    /// <summary>
    /// Every step method sets the hand, the message and all four toggles, so the layout depends
    /// only on the current step and not on the one before.
    /// </summary>
    void StartInReward()
    {
        uiTutorial.HideHandAnim();
        uiTutorial.HideMessage();
        uiTutorial.ToggleGrayAreaForReward(false);
        uiTutorial.ToggleGrayAreaForMain(false);
        // Only the reward area takes raycasts, with no hand and no gray area yet.
        uiTutorial.ToggleRaycastForReward(true);
        uiTutorial.ToggleRaycastForMain(false);
    }

    void GotoMain()
    {
        uiTutorial.DisplayHandAnimForReward();
        uiTutorial.HideMessage();
        uiTutorial.ToggleGrayAreaForReward(true);
        uiTutorial.ToggleGrayAreaForMain(false);
        uiTutorial.ToggleRaycastForReward(true);
        uiTutorial.ToggleRaycastForMain(false);
    }

    void ShowHandOnBox()
    {
        uiTutorial.DisplayHandAnimForTimedBox();
        uiTutorial.DisplayMessage(LocalizationManager.Instance.GetLocaleString("tutorial_bags_start"));
        uiTutorial.ToggleGrayAreaForReward(false);
        uiTutorial.ToggleGrayAreaForMain(true);
        uiTutorial.ToggleRaycastForReward(false);
        uiTutorial.ToggleRaycastForMain(true);
    }

    void ShowUnlockClick()
    {
        uiTutorial.HideHandAnim();
        uiTutorial.HideMessage();
        uiTutorial.ToggleGrayAreaForReward(false);
        uiTutorial.ToggleGrayAreaForMain(true);
        uiTutorial.ToggleRaycastForReward(false);
        // Both raycast toggles are off while the main area stays grayed.
        uiTutorial.ToggleRaycastForMain(false);
    }

    void OnBoxUnlocked()
    {
        uiTutorial.DisplayMessage(LocalizationManager.Instance.GetLocaleString("tutorial_bags_cooldown"));
        uiTutorial.HideHandAnim();
        uiTutorial.ToggleGrayAreaForReward(false);
        uiTutorial.ToggleGrayAreaForMain(true);
        uiTutorial.ToggleRaycastForReward(false);
        uiTutorial.ToggleRaycastForMain(true);
    }

    void SetupForClickOnBox()
    {
        uiTutorial.HideMessage();
        uiTutorial.DisplayHandAnimForTimedBox();
        uiTutorial.ToggleGrayAreaForReward(false);
        uiTutorial.ToggleGrayAreaForMain(true);
        uiTutorial.ToggleRaycastForReward(false);
        uiTutorial.ToggleRaycastForMain(true);
    }

    void PrepareForOpeningBox()
    {
        uiTutorial.HideHandAnim();
        uiTutorial.HideMessage();
        uiTutorial.ToggleGrayAreaForReward(false);
        uiTutorial.ToggleGrayAreaForMain(false);
        uiTutorial.ToggleRaycastForReward(false);
        uiTutorial.ToggleRaycastForMain(false);
    }

    /// <summary>
    /// A count of zero or below ends every tutorial and tells the caller to stop.
    /// </summary>
    bool CheckAndQuitIfNoTimedBoxes()
    {
        if (Manager<BoxesManager>.Instance.FullSlotsNumber() <= 0)
        {
            TutorialManager.Instance.EndTutorials();
            return true;
        }
        return false;
    }

    void Update()
    {
        // Polled each frame: while on OnBoxUnlocked, the step advances as soon as any timed box is
        // ready.
        if (TutorialManager.Instance.IsInStep((int)BoxStep.OnBoxUnlocked) && Manager<BoxesManager>.Get().IsThereTimedBoxReady())
        {
            TutorialManager.Instance.Step();
        }
    }

    public void OnMainShown(UIObject page)
    {
        if (!TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)))
            return;

        // Steps 0 and 1 belong to the reward screen, so reaching the main page moves to
        // OnBoxInMain (2).
        if (TutorialManager.Instance.GetTutorialStep() < 2)
            TutorialManager.Instance.GoToStep((int)BoxStep.OnBoxInMain);

        // The checks run in order and each one rereads the step. Example: a waiting box at step 2
        // moves to OnBoxUnlocked (4), and a ready box moves to OnBoxReady (5) from any lower step.
        // None of the checks moves the step backward.
        if (tutorialBox != null && tutorialBox.state == TimedBox.TimedBoxState.waiting &&
            TutorialManager.Instance.GetTutorialStep() < (int)BoxStep.OnBoxUnlocked)
            TutorialManager.Instance.GoToStep((int)BoxStep.OnBoxUnlocked);

        if (tutorialBox != null && tutorialBox.state == TimedBox.TimedBoxState.ready &&
            TutorialManager.Instance.GetTutorialStep() < (int)BoxStep.OnBoxReady)
            TutorialManager.Instance.GoToStep((int)BoxStep.OnBoxReady);
    }

    public void OnUnlockBoxPopupShown(UIObject popup)
    {
        if (!TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)))
            return;

        // Showing the unlock popup advances only from OnBoxInMain to OpenedBoxPopup.
        if (TutorialManager.Instance.IsInStep((int)BoxStep.OnBoxInMain))
        {
            TutorialManager.Instance.Step();
        }
    }

    public void OnUnlockBoxPopupHidden(UIObject popup)
    {
        if (!TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)))
            return;

        // Hiding the popup advances only from OpenedBoxPopup to OnBoxUnlocked.
        if (TutorialManager.Instance.IsInStep((int)BoxStep.OpenedBoxPopup))
        {
            TutorialManager.Instance.Step();
        }
    }

    public void OnOpenBoxPageShown(UIObject page)
    {
        if (!TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)))
            return;

        // Showing the open-box page jumps forward to OnBoxOpened from any earlier step.
        if (TutorialManager.Instance.GetTutorialStep() < (int)BoxStep.OnBoxOpened)
            TutorialManager.Instance.GoToStep((int)BoxStep.OnBoxOpened);
    }

    public static void OnOpenBoxReceivedItems()
    {
        // Called from outside this class; it advances one step only while this state is active.
        if (TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)))
        {
            TutorialManager.Instance.Step();
        }
    }

    //for UIUnlockBoxPopup to ask if it can exit without destroying the tutorial
    public static bool CanCloseUnlockBoxPopup()
    {
        // Returns false only while this tutorial is active and no timed box is opening or ready,
        // so the popup stays open until the unlock has begun.
        if (TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)) &&
            !Manager<BoxesManager>.Get().IsThereTimedBoxOpening() &&
            !Manager<BoxesManager>.Get().IsThereTimedBoxReady())
            return false;
        else
            return true;
    }

    public static void OnRewardBoxReceived()
    {
        if (TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)))
        {
            TutorialManager.Instance.Step();
        }
    }

    public static void OnMainEntered()
    {
        // Enters this state from the main page only if it is not already active and a tutorial box
        // exists.
        if (!TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)) && Manager<BoxesManager>.Instance.GetTutorialTimedBox() != null)
        {
            TutorialManager.Instance.GoToState(typeof(TimedBoxTutorial));
        }
    }
}
