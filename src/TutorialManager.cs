/*
 * Runs a step-by-step tutorial built from TutorialState child objects, each stored under its id
 * and kept inactive until it becomes current. SessionStart takes server progress, marks those
 * states done and enters the given state, provided some state is still unfinished. Entering a
 * state interrupts the previous one if it never exited, activates the new one and may report
 * progress to the server. Step and GoToStep move through the state's steps; going past the last
 * one exits it, which can chain to the next id, and a missing next id ends the whole tutorial.
 * After every state or step change, each subscribed ITutorialAffectedItem is told whether its
 * group is locked and whether to show locked graphics.
 */
using System.Collections.Generic;
using UnityEngine;
using TorroLor.MUGOlf;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Gates every entry point. When false, Awake strips the children and each query returns a
    /// neutral answer: true from GetStateDone and IsUsable, false, -1 or null from the rest.
    /// </summary>
    public static readonly bool TUTORIAL = true;

    /// <summary>
    /// Assigned in every Awake, even when the tutorial is switched off, so the last instance to
    /// wake is the one exposed.
    /// </summary>
    public static TutorialManager Instance;
    public CustomLogger Logger { get; private set; }

    /// <summary>
    /// Set by SessionStart and cleared by EndTutorials, or by SessionStart when nothing is left to
    /// play. IsInTutorial and IsInHardTutorial answer false while it is false.
    /// </summary>
    private bool tutorialStarted;

    /// <summary>
    /// Keyed by TutorialState.id. If two children share an id, the later one in hierarchy order
    /// replaces the earlier, which stays inactive and cannot be reached.
    /// </summary>
    private Dictionary<int, TutorialState> allTutorials;

    private TutorialState tutorialState;
    /// <summary>
    /// Set to -1 when a state is entered, before any OnStep, so the first StateStep lands on step
    /// 0.
    /// </summary>
    private int tutorialStep;
    /// <summary>
    /// Becomes true once StateExit has run for the current state. StateEnter checks it so a state
    /// that already received OnExit is not also sent OnInterrupt.
    /// </summary>
    private bool exitedGracefully;

    /// <summary>
    /// Items that are no longer alive are pruned lazily, during whichever pass next walks the list.
    /// </summary>
    private List<ITutorialAffectedItem> allAffectedItems;

    void Awake()
    {
        Instance = this;

        if (!TUTORIAL)
        {
            transform.DestroyChildrenRecursive(true);
            return;
        }

        // Subscribe, SessionStart and similar entry points can run Initialize before Awake; this
        // check keeps it from running twice.
        if (allTutorials == null)
        {
            Initialize();
        }
    }

    void Initialize()
    {
        Logger = new CustomLogger("Tutorial: ".AddRichTextTags(RichTextTag.Bold()), new Color(0, 1f, 0.5f));

        tutorialStarted = false;

        allTutorials = new Dictionary<int, TutorialState>();
        allAffectedItems = new List<ITutorialAffectedItem>();
        // Passing true includes inactive children, so states that start disabled are still
        // registered.
        var states = GetComponentsInChildren<TutorialState>(true);

        for (int i = 0; i < states.Length; i++)
        {
            allTutorials[states[i].id] = states[i];
            // Every state starts inactive. Only the current state is ever switched on.
            states[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Restarts from state 0 through GoToState, which does nothing and returns false if no
        // state has id 0.
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            GoToState(0);
        }
    }

    /// <summary>
    /// The id must be in allTutorials, because the indexer throws otherwise; every caller checks
    /// this first. Re-entering the current id interrupts it and then restarts it.
    /// </summary>
    void StateEnter(int stateId)
    {
        if (tutorialState != null && !exitedGracefully)
        {
            tutorialState.OnInterrupt();
            tutorialState.gameObject.SetActive(false);
        }
        tutorialState = allTutorials[stateId];
        tutorialState.gameObject.SetActive(true);
        tutorialStep = -1;
        exitedGracefully = false;

        // Runs before OnEnter and before this state is flagged done, so the list sent holds only
        // earlier finished states.
        if (tutorialState.saveStateOnServer)
        {
            SynchServer(tutorialState.id);
        }

        tutorialState.OnEnter();

        // Checked again because OnEnter may call back into the manager, for example EndTutorials,
        // and clear the current state.
        if (tutorialState != null && tutorialState.autoStepWhenEntered)
        {
            // StateStep moves from -1 to step 0 and refreshes the items itself, so no separate
            // refresh is needed here.
            StateStep();
        }
        else if (tutorialState != null)
        {
            UpdateAffectedItems();
        }
    }

    void StateStep()
    {
        // For example, at step 2 this asks for step 3.
        JumpToStep(tutorialStep + 1);
    }

    void JumpToStep(int targetStep)
    {
        if (tutorialState == null)
        {
            return;
        }

        // Only the upper bound is checked. With steps = 3, targets 0, 1 and 2 call OnStep, while
        // target 3 or higher exits the state.
        if (tutorialState.steps > targetStep)
        {
            tutorialStep = targetStep;
            tutorialState.OnStep(tutorialStep);
            UpdateAffectedItems();
        } 
        else 
        {
            // The items are not refreshed here. They are refreshed by the next StateEnter or
            // notified by EndTutorials.
            StateExit();
        }
    }
    
    void StateExit()
    {
        if (tutorialState == null)
        {
            return;
        }

        // The flags are set before OnExit, so code running inside OnExit already sees the state as
        // done.
        exitedGracefully = true;
        tutorialState.done = true;
        tutorialState.OnExit();
        tutorialState.gameObject.SetActive(false);

        // Without chaining, tutorialState still points at the exited, inactive state. IsInState
        // and IsInHardTutorial keep reporting it, and its locked groups stay in force for
        // IsUsable.
        if (tutorialState.autoNextStateWhenExited)
        {
            GoToNextState();
        }
    }

    /// <summary>
    /// Each live item is matched against the first locked group with its group id. A match makes it
    /// unusable and shows locked graphics unless dontShowLockedGfx is set; with no match it is
    /// usable and shows no graphics.
    /// </summary>
    void UpdateAffectedItems()
    {
        string debugString = string.Empty;
        if (tutorialState != null)
        {
            // The loop runs backwards so that RemoveAt does not shift an item past the index still
            // to be visited.
            for (int i = allAffectedItems.Count - 1; i >= 0; i--)
            {
                if (!allAffectedItems[i].IsAlive())
                {
                    allAffectedItems.RemoveAt(i);
                    continue;
                }

                int groupId = allAffectedItems[i].GetGroupId();
                bool usable = true;
                bool lockedGfxDesplayed = false;
                for (int j = 0; j < tutorialState.lockedAffectedItemsGroups.Count; j++)
                {
                    if (tutorialState.lockedAffectedItemsGroups[j].itemId == groupId)
                    {
                        usable = false;
                        lockedGfxDesplayed = !tutorialState.lockedAffectedItemsGroups[j].dontShowLockedGfx;
                        break;
                    }
                }

                debugString += i + "(" + groupId + ")" + "[" + lockedGfxDesplayed + " " + usable + "]; ";

                allAffectedItems[i].OnTutorialStateChanged(lockedGfxDesplayed, usable, tutorialState.id, tutorialStep);
            }
        }
        else
        {
            // With no current state, every item is reported usable, shows no locked graphics, and
            // receives -1 for both the state id and the step.
            for (int i = allAffectedItems.Count - 1; i >= 0; i--)
            {
                if (!allAffectedItems[i].IsAlive())
                {
                    allAffectedItems.RemoveAt(i);
                    continue;
                }

                int groupId = allAffectedItems[i].GetGroupId();
                debugString += i + "(" + groupId + ")" + "[" + false + " " + true + "]; ";

                allAffectedItems[i].OnTutorialStateChanged(false, true, -1, -1);
            }
        }
    }

    /// <summary>
    /// Collects the ids of every state flagged done, in dictionary enumeration order, and sends
    /// them with actualStateId.
    /// </summary>
    void SynchServer(int actualStateId)
    {
        List<int> completedStates = new List<int>();

        foreach (var stateEntry in allTutorials)
        {
            if (stateEntry.Value.done)
            {
                completedStates.Add(stateEntry.Key);
            }
        }

        string debugString = string.Empty;
        for (int i = 0; i < completedStates.Count; i++)
        {
            if (i > 0)
            {
                debugString += ", ";
            }

            debugString += completedStates[i];
        }

        OnTutorialShown.Send(actualStateId, completedStates);
    }

    public void ResetTutorialOnServer()
    {
        // Reports state 0 with an empty completed list.
        OnTutorialShown.Send(0, new List<int>());
    }

    /// <summary>
    /// Clears every done flag, then sets done again for each id in completedStates; ids with no
    /// matching state are ignored. For example, with states 0, 1 and 2 and completedStates = [0, 1,
    /// 5], only state 2 is left unfinished, so the tutorial goes on and enters tutorialStateId.
    /// </summary>
    public void SessionStart(int tutorialStateId, List<int> completedStates)
    {
        if (!TUTORIAL)
        {
            return;
        }

        if (this.allTutorials == null)
        {
            Initialize();
        }

        // Any running state is interrupted here without checking exitedGracefully.
        if (tutorialState != null)
        {
            tutorialState.OnInterrupt();
            tutorialState.gameObject.SetActive(false);
            tutorialState = null;
            tutorialStep = 0;
            exitedGracefully = false;
        }

        foreach (var stateEntry in allTutorials)
        {
            stateEntry.Value.done = false;
        }

        // This must be set before IsInTutorial is consulted below, because IsInTutorial returns
        // false whenever it is unset.
        tutorialStarted = true;

        if (completedStates != null)
        {
            for (int i = 0; i < completedStates.Count; i++)
            {
                if (allTutorials.ContainsKey(completedStates[i]))
                {
                    allTutorials[completedStates[i]].done = true;
                }
            }
        }

        // If every state is already done, or the requested id is unknown, the session ends without
        // entering any state.
        if (!IsInTutorial() || !allTutorials.ContainsKey(tutorialStateId))
        {
            tutorialStarted = false;
            return;
        }

        for (int i = allAffectedItems.Count - 1; i >= 0; i--)
        {
            if (!allAffectedItems[i].IsAlive())
            {
                allAffectedItems.RemoveAt(i);
                continue;
            }

            // Items are told a session has begun before StateEnter sends their first
            // OnTutorialStateChanged.
            allAffectedItems[i].OnTutorialSessionStart();
        }

        StateEnter(tutorialStateId);
    }

    public bool IsInHardTutorial()
    {
        if (!TUTORIAL || !tutorialStarted)
        {
            return false;
        }

        return tutorialState != null && tutorialState.isHard;
    }
    /// <summary>
    /// True while any registered state is not done, whichever state is current.
    /// </summary>
    public bool IsInTutorial()
    {
        if (!TUTORIAL || !tutorialStarted)
        {
            return false;
        }

        foreach (var stateEntry in allTutorials)
        {
            if (!stateEntry.Value.done)
            {
                return true;
            }
        }
        return false;
    }
    public bool GetStateDone(int stateId)
    {
        if (!TUTORIAL)
        {
            return true;
        }
        // An unknown id counts as not done.
        return allTutorials.ContainsKey(stateId) && allTutorials[stateId].done;
    }
    /// <summary>
    /// Returns the done flag of the first state whose exact runtime type equals stateType;
    /// subclasses do not match. Returns false if no state matches.
    /// </summary>
    public bool GetStateDone(System.Type stateType)
    {
        if (!TUTORIAL)
        {
            return true;
        }

        foreach (var stateEntry in allTutorials)
        {
            if (stateEntry.Value.GetType().Equals(stateType))
            {
                return stateEntry.Value.done;
            }
        }
        return false;
    }

    public int GetTutorialStateId()
    {
        if (!TUTORIAL)
        {
            return -1;
        }

        if (tutorialState == null)
        {
            return -1;
        }

        return tutorialState.id;
    }
    public System.Type GetTutorialStateType()
    {
        if (!TUTORIAL)
        {
            return null;
        }

        if (tutorialState == null)
        {
            return null;
        }

        return tutorialState.GetType();
    }
    public bool IsInState(int stateId)
    {
        if (!TUTORIAL)
        {
            return false;
        }

        if (tutorialState == null)
        {
            return false;
        }
        return tutorialState.id == stateId;
    }
    public bool IsInState(System.Type stateType)
    {
        if (!TUTORIAL)
        {
            return false;
        }

        if (tutorialState == null)
        {
            return false;
        }

        return tutorialState.GetType().Equals(stateType);
    }
    public int GetTutorialStep()
    {
        if (!TUTORIAL)
        {
            return -1;
        }

        if (tutorialState == null)
        {
            return -1;
        }

        // This is -1 between entering a state and its first step.
        return tutorialStep;
    }
    public bool IsInStep(int step)
    {
        if (!TUTORIAL)
        {
            return false;
        }

        if (tutorialState == null)
        {
            return false;
        }
        return tutorialStep == step;
    }

    /// <summary>
    /// Duplicate subscriptions are ignored. Nothing is pushed to the item here, so it must call
    /// IsUsable or IsLockedVisible itself, or wait for the next change.
    /// </summary>
    public void Subscribe(ITutorialAffectedItem item)
    {
        if (!TUTORIAL)
        {
            return;
        }

        if (this.allTutorials == null)
        {
            Initialize();
        }

        if (!allAffectedItems.Contains(item))
        {
            allAffectedItems.Add(item);
        }
    }
    /// <summary>
    /// Uses the same first-match rule as UpdateAffectedItems, but reads the current state directly,
    /// so it also applies to a state that has exited but was not replaced.
    /// </summary>
    public bool IsUsable(ITutorialAffectedItem item)
    {
        if (!TUTORIAL || tutorialState == null)
        {
            return true;
        }

        if (this.allTutorials == null)
        {
            Initialize();
        }

        for (int i = 0; i < tutorialState.lockedAffectedItemsGroups.Count; i++)
        {
            if (tutorialState.lockedAffectedItemsGroups[i].itemId == item.GetGroupId())
            {
                return false;
            }
        }
        return true;
    }
    public bool IsLockedVisible(ITutorialAffectedItem item)
    {
        if (!TUTORIAL || tutorialState == null)
        {
            return false;
        }

        if (this.allTutorials == null)
        {
            Initialize();
        }

        for (int i = 0; i < tutorialState.lockedAffectedItemsGroups.Count; i++)
        {
            if (tutorialState.lockedAffectedItemsGroups[i].itemId == item.GetGroupId())
            {
                return !tutorialState.lockedAffectedItemsGroups[i].dontShowLockedGfx;
            }
        }
        return false;
    }
    public void Unsubscribe(ITutorialAffectedItem item)
    {
        if (!TUTORIAL)
        {
            return;
        }

        if (this.allTutorials == null)
        {
            Initialize();
        }

        if (allAffectedItems.Contains(item))
        {
            allAffectedItems.Remove(item);
        }
    }

    /// <summary>
    /// Returns false for an unknown id without touching the current state.
    /// </summary>
    public bool GoToState(int stateId)
    {
        if (!TUTORIAL)
        {
            return false;
        }

        if (!allTutorials.ContainsKey(stateId))
        {
            return false;
        }

        StateEnter(stateId);
        return true;
    }

    /// <summary>
    /// Enters the first state, in enumeration order, whose exact runtime type equals stateType.
    /// </summary>
    public bool GoToState(System.Type stateType)
    {
        if (!TUTORIAL)
        {
            return false;
        }

        foreach (var stateEntry in allTutorials)
        {
            if (stateEntry.Value.GetType().Equals(stateType))
            {
                StateEnter(stateEntry.Key);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Assumes consecutive ids. For example, in state 4 with states 0 to 4, there is no state 5, so
    /// EndTutorials runs and the result is false; a gap in the ids ends the tutorial the same way.
    /// </summary>
    public bool GoToNextState()
    {
        if (!TUTORIAL)
        {
            return false;
        }

        if (tutorialState != null && allTutorials.ContainsKey(tutorialState.id + 1))
        {
            StateEnter(tutorialState.id + 1);
            return true;
        }
        else
        {
            EndTutorials();
            return false;
        }
    }
    public void Step()
    {
        if (!TUTORIAL)
        {
            return;
        }

        StateStep();
    }

    /// <summary>
    /// A step at or beyond the state's step count exits the state instead of jumping.
    /// </summary>
    public void GoToStep(int step)
    {
        if (!TUTORIAL)
        {
            return;
        }

        JumpToStep(step);
    }

    /// <summary>
    /// Drops the current state, tells every live item the tutorial has ended, and marks all states
    /// done. It then reports one past the highest id to the server: with ids 0 to 7, it sends 8.
    /// </summary>
    public void EndTutorials()
    {
        if (!TUTORIAL)
        {
            return;
        }

        tutorialState = null;

        for (int i = allAffectedItems.Count - 1; i >= 0; i--)
        {
            if (!allAffectedItems[i].IsAlive())
            {
                allAffectedItems.RemoveAt(i);
                continue;
            }

            allAffectedItems[i].OnTutorialsEnded();
        }

        // Starts at 0, so an empty dictionary, or one holding only negative ids, sends 1.
        int maxStateId = 0;
        foreach (var stateEntry in allTutorials)
        {
            if (stateEntry.Key > maxStateId)
            {
                maxStateId = stateEntry.Key;
            }
            stateEntry.Value.done = true;
        }

        tutorialStarted = false;

        SynchServer(maxStateId + 1);

        if (GolfAdjust.Instance != null)
        {
            GolfAdjust.Instance.OnTutorialCompleted();
        }

        UIManager.Instance.Get<UIMain>().LuckyShotButton.Signal_OnTutorialEnd();
    }
    public void OnConnectionAcquired()
    {
    }
    /// <summary>
    /// Interrupts and forgets the current state but keeps the done flags; the next SessionStart
    /// resets them from the server's data.
    /// </summary>
    public void OnConnectionLost(bool requested)
    {
        if (tutorialState != null)
        {
            tutorialState.OnInterrupt();
            tutorialState.gameObject.SetActive(false);
            tutorialState = null;
            tutorialStep = 0;
            exitedGracefully = false;
        }
    }
    /// <summary>
    /// These Conditional attributes drop every call to Log at compile time unless one of these
    /// symbols is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("ZALLENO")]
    [System.Diagnostics.Conditional("LOG_TUTORIAL")]
    public void Log(string message, CustomLogger.MessageType messageType = CustomLogger.MessageType.Normal)
    {
        if (!TUTORIAL)
        {
            return;
        }
    }
}
