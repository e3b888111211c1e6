/*
 * Abstract MonoBehaviour base for one tutorial state: it holds per-state settings such as step
 * count, auto-advance flags and locked items, and subclasses supply the enter, step, exit and
 * interrupt callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TutorialState : MonoBehaviour
{
    public int id;
    public bool isHard;
    public bool saveStateOnServer;

    public int steps;
    public bool autoStepWhenEntered;
    public bool autoNextStateWhenExited;

    [HideInInspector]
    public bool done;

    /// <summary>
    /// Marked serializable so each item entry can be edited inside the list in the Inspector.
    /// </summary>
    [System.Serializable]
    public class LockedAffectedItems
    {
        public int itemId;
        public bool dontShowLockedGfx;
    }

    [SerializeField]
    public List<LockedAffectedItems> lockedAffectedItemsGroups;

    public abstract void OnEnter();
    public abstract void OnStep(int step);
    public abstract void OnExit();
    public abstract void OnInterrupt();
}
