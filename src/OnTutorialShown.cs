/*
 * Reports to the server over TCP that the tutorial step with the given index was shown, optionally
 * with a list of completed states.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnTutorialShown : BaseCallbackHandler
{
    public OnTutorialShown()
    {
    }

    #region Send
    public static void Send(int index, List<int> completedStates = null)
    {
        golf.tutorial_shown data = new golf.tutorial_shown();
        data.index = index;
        // A null list sends the message with no completed states; otherwise every entry is
        // appended in order.
        if (completedStates != null)
            data.completed_states.AddRange(completedStates);

        golf.req message = new golf.req();
        message.type = golf.req.type_enum.tutorial_shown_data;
        message.tutorial_shown_data = data;

        GolfNetworkManager.Instance.SendRequest(
            NetworkManager.ConnectionType.Tcp,
            message);
    }
    #endregion
}
