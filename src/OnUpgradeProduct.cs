/*
 * Sends a product-upgrade request over TCP and routes the server's upgrade result to the clubs
 * manager. Creating the handler registers Receive for that result type, while the static Request
 * needs no instance. Both success and failure pass on the purchase id parsed from its text form.
 */
using System;
using UnityEngine;

public class OnUpgradeProduct : BaseCallbackHandler
{
    public OnUpgradeProduct()
    {
        this.RegisterEvent(
            golf.req.type_enum.upgrade_product_result,
            new NetworkEventHandler.EventHandler(Receive)
        );
    }

    #region Receive

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
		golf.upgrade_product_result result =
			e.response.upgrade_product_result_data;

		// Any result other than SUCCESS counts as an error. A purchase id that is not numeric
		// makes int.Parse throw before the manager is called.
		if (result.result == golf.upgrade_product_result.result_enum.SUCCESS)
		{
			Manager<ClubsManager>.Instance.OnUpgradeClubResult (int.Parse(result.purchase_id));
		} else
		{
			Manager<ClubsManager>.Instance.OnUpgradeProductError(int.Parse(result.purchase_id));
		}
    }

    #endregion

    #region Send

    /// <summary>
    /// The productId and quantity values go unchanged into the request.
    /// </summary>
    public static void Request(int productId, int quantity)
    {
        golf.upgrade_product data = 
            new golf.upgrade_product();
        data.id = productId;
        data.quantity = quantity;

        golf.req message = 
            new golf.req();
        message.type = golf.req.type_enum.upgrade_product_request;
        message.upgrade_product_data = data;

        GolfNetworkManager.Instance.SendRequest(
            NetworkManager.ConnectionType.Tcp, 
            message
            );
    }
    #endregion
}
