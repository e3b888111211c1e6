using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The connection-lost message with a retry button; for a banned player, the ban message without retry.
/// </summary>
public class UINetworkPopup : UIPopup
{
    public static string mex = string.Empty;
    public static bool banned;

    [SerializeField] private Text tfTitle;
    [SerializeField] private Text tfDescription;
    [SerializeField] private Text tfRetryLabel;
    [SerializeField] private GameObject retryButtonGo;

    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.SpecialNotice;
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        tfRetryLabel.text = LocalizationManager.Instance.GetLocaleString("network_error_retry");
        if (!banned)
        {
            tfTitle.text = LocalizationManager.Instance.GetLocaleString("network_error_title");
            tfDescription.text = mex;
            retryButtonGo.SetActive(true);
        }
    }

    protected override void InvokeHideEnd()
    {
        banned = false;
        base.InvokeHideEnd();
    }

    public void SetupForBanned(string playerName)
    {
        banned = true;
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("banned_title");
        tfDescription.text = LocalizationManager.Instance.GetLocaleString("banned_descr").Replace("$", playerName);
        retryButtonGo.SetActive(false);
    }

    public override void OnBackButton()
    {
        Signal_OnRetryRelease();
    }

    public void Signal_OnRetryRelease()
    {
        if (IsAnimating || banned)
        {
            return;
        }
        GolfNetworkManager.Instance.networkPopupActive = false;
        UIManager.Instance.Hide<UINetworkPopup>();
        GolfNetworkManager.Instance.TryToLoginToServer(true);
    }
}
