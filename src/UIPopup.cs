/// <summary>
/// Animated popup on the popup layer, with opening and closing sounds, that closes on the back
/// button.
/// </summary>
public abstract class UIPopup : UIAnimatedObject
{
    // Methods
    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Popup;
    }

    public override void OnBackButton()
    {
        // Back presses during a show or hide transition are ignored.
        if (IsAnimating)
        {
            return;
        }
        base.OnBackButton();
        UIManager.Instance.Hide<UIPopup>(this);
    }

    public override void PlayHideSound()
    {
        GameAudioManager.Instance.PlaySound("window_out", false);
    }

    public override void PlayShowSound()
    {
        GameAudioManager.Instance.PlaySound("popup_in", false);
    }
}
