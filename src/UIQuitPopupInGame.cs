/// <summary>
/// Asks whether to leave the running match (the fee is lost).
/// </summary>
public class UIQuitPopupInGame : UIPopup
{
    public void Signal_OnConfirmRelease()
    {
        UIManager.Instance.Hide<UIQuitPopupInGame>();
        UIManager.Instance.Hide<UIPausePopup>();
        GameManager.Instance.QuitGame(false, true);
    }

    public void Signal_OnCancelRelease()
    {
        UIManager.Instance.Hide<UIQuitPopupInGame>();
    }
}
