using UnityEngine;

/// <summary>
/// The ring around the player's ball that shows where a drag has to start.
/// </summary>
public class UIPlayerBallAreaIndicator : UIPopup
{
    [SerializeField]
    private RectTransform ring;

    protected override void Update()
    {
        base.Update();
        Vector3 ballPosition = GameManager.Instance.ThePlayer.BallRigidbody.transform.position;
        ring.position = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(ballPosition);
        ring.gameObject.SetActive(GameManager.Instance.ThePlayer.CanShoot());
    }
}
