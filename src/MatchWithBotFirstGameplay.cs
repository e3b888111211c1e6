using UnityEngine;

public class MatchWithBotFirstGameplay : TutorialState
{
    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
        // Completion is reported when the tutorial leaves this state; OnEnter and OnInterrupt
        // report nothing.
        GolfAnalytics.Instance.OnTutorialStateDone();
    }

    public override void OnInterrupt()
    {
    }

    public override void OnStep(int step)
    { 
    }

    public static void OnMatchFinished()
    {
        // Match results outside this tutorial state are ignored.
        if (TutorialManager.Instance.IsInState(typeof(MatchWithBotFirstGameplay)))
        {
            // Steps only if a tutorial timed box exists; the bundle download still runs without
            // one.
            if (Manager<BoxesManager>.Instance.GetTutorialTimedBox() != null)
            {
                TutorialManager.Instance.Step();
            }
            StageDownloadHelper.DownloadBundlesInBackground();
        }
    }
}
