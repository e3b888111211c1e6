using System.Collections.Generic;

/// <summary>
/// Drives the holes' moving obstacles by the match time while a match runs.
/// </summary>
public class MovingOBJManager : Manager<MovingOBJManager>
{
    public List<MovingElementTrigger> Triggers = new List<MovingElementTrigger>();

    private MatchTime matchTime;

    public void OnMatchStart(MatchTime time)
    {
        matchTime = time;
    }

    public void OnMatchEnded()
    {
        matchTime = null;
    }

    private void Update()
    {
        if (matchTime == null)
        {
            return;
        }
        for (int i = 0; i < Triggers.Count; i++)
        {
            Triggers[i].SyncTo(matchTime.MatchTimeSEC);
        }
    }
}
