using UnityEngine.UI;

/// <summary>
/// In-match options: the camera that turns by itself along the hole.
/// </summary>
public class UIOptionsInGamePopup : UIPopup
{
    [UnityEngine.SerializeField]
    private Toggle cameraRotationToggle;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        cameraRotationToggle.isOn = Manager<CameraManager>.Instance.EnableCameraRotation;
    }

    public void Signal_OnCameraRotationChanged(bool enabled)
    {
        Manager<CameraManager>.Instance.EnableCameraRotation = enabled;
    }

    public void Signal_OnCloseRelease()
    {
        UIManager.Instance.Hide<UIOptionsInGamePopup>();
    }
}
