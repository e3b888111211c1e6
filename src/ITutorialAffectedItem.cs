/// <summary>
/// An item with a group id that reacts to the tutorial session starting, to tutorial state changes,
/// and to the tutorials ending.
/// </summary>
public interface ITutorialAffectedItem
{
    int GetGroupId();
    void OnTutorialSessionStart();
    bool IsAlive();
    void OnTutorialStateChanged(bool gfxLocked, bool usable, int tutorialState, int tutorialStep);
    void OnTutorialsEnded();
}
