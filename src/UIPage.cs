/// <summary>
/// Animated full page on the page layer; back returns to the previous page, and hiding plays a
/// sound when an audio manager exists.
/// </summary>
public abstract class UIPage : UIAnimatedObject
{
    // Methods
    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Page;
    }

    public override void OnBackButton()
    {
        // Does nothing when the registered page system is not a UIPageSystem.
        UIPageSystem pageSystem = UIManager.Instance.GetSystem<UIPage>() as UIPageSystem;
        if (pageSystem != null)
        {
            pageSystem.ReturnToPreviousPage();
        }
    }

    public override void PlayHideSound()
    {
        if (GameAudioManager.Instance != null)
        {
            GameAudioManager.Instance.PlaySound("window_out", false);
        }
    }

    public override void PlayShowSound()
    {
    }
}
