/// <summary>
/// The in-match pause menu: resume, options, quit.
/// </summary>
public class UIPausePopup : UIPopup
{
    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        GameManager.Instance.IsInPauseMenu = true;
    }

    protected override void InvokeHideEnd()
    {
        GameManager.Instance.IsInPauseMenu = false;
        base.InvokeHideEnd();
    }

    public void Signal_OnResumeRelease()
    {
        UIManager.Instance.Hide<UIPausePopup>();
    }

    public void Signal_OnOptionsRelease()
    {
        UIManager.Instance.Show<UIOptionsInGamePopup>();
    }

    public void Signal_OnQuitRelease()
    {
        UIManager.Instance.Show<UIQuitPopupInGame>();
    }
}
