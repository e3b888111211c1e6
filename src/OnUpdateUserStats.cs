/*
 * Handles the server's end-of-match stats message. It records any newly won timed bag and passes
 * the rank, a box code and the progression updates to GameManager. It then ends the game and
 * starts background bundle downloads.
 */
using System;
using UnityEngine;

public class OnUpdateUserStats : BaseCallbackHandler
{
    public OnUpdateUserStats()
    {
        this.RegisterEvent (
            golf.req.type_enum.update_user_stats_data,
            new NetworkEventHandler.EventHandler (Receive)
        );
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        golf.update_user_stats matchResults =
            e.response.update_user_stats_data;

        // The box code is -1 when there is no bag and -2 when would_have_won_timed_bag is set
        // without a new bag. Otherwise it is the new bag's id, so a bag with id 7 passes 7.
        int boxId = -1;
        if ( matchResults.timed_bag_info.new_user_timed_bag != null )
        {
            Manager<BoxesManager>.Get ().AddTimedBoxInSlot (matchResults.timed_bag_info.new_user_timed_bag);
            boxId = (int)matchResults.timed_bag_info.new_user_timed_bag.id;
        }
        else if ( matchResults.timed_bag_info.would_have_won_timed_bag )
        {
            boxId = -2;
        }

        GameManager.Instance.UpdateLastMatchResults(matchResults.rank, boxId, matchResults.progression_updates);
        GameManager.Instance.EndGame();
        StageDownloadHelper.DownloadBundlesInBackground();
    }
}
