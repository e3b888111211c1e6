using golf;
using UnityEngine;

public class OnCameraInfo : BaseCallbackHandler
{
    #region Constructors

    public OnCameraInfo()
    {
    }

    #endregion

    #region Public Methods

    public static void Send(int planeId, Vector2 position)
    {
        var request = new camera_info();
        request.plane_id = planeId;
        request.x = position.x;
        request.y = position.y;

        var req = new req();
        req.type = req.type_enum.CAMERA_INFO;
        req.camera_info_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
