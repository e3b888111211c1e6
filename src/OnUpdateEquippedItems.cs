/*
 * Sends the player's equipped ball items and clubs to the server over TCP as one customization
 * message.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnUpdateEquippedItems : BaseCallbackHandler
{
    public OnUpdateEquippedItems()
    {
    }

    #region Send
    public static void Send(List<int> equippedBallItems, List<int> equippedClubs)
    {
        golf.customization_info equippedItems = new golf.customization_info();
        // Entries are copied in list order. Unlike the optional list in the tutorial message,
        // neither list is checked for null here.
        equippedItems.ball_items.AddRange(equippedBallItems);
        equippedItems.clubs.AddRange(equippedClubs);

        golf.req updateEquippedItems = new golf.req();
        updateEquippedItems.type = golf.req.type_enum.update_equipped_items_data;
        updateEquippedItems.update_equipped_items_data = equippedItems;

        GolfNetworkManager.Instance.SendRequest(
            NetworkManager.ConnectionType.Tcp,
            updateEquippedItems);
    }
    #endregion
}
