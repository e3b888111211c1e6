using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The name tag that floats over a ball, facing the camera.
/// </summary>
public class PlayerUiObject : MonoBehaviour
{
    [SerializeField]
    private Text tfName;

    private GolfPlayer player;

    private void Awake()
    {
        player = GetComponentInParent<GolfPlayer>();
    }

    private void LateUpdate()
    {
        tfName.text = player.PlayerDisplayName;
        Camera camera = Manager<CameraManager>.Instance.MainCamera;
        transform.rotation = Quaternion.LookRotation(transform.position - camera.transform.position);
    }
}
