/// <summary>
/// Popup on the flyer layer whose show and hide sounds are silent.
/// </summary>
public class UIFlyer : UIPopup
{
    // Methods
    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Flyer;
    }

    public override void PlayHideSound()
    {
    }

    public override void PlayShowSound()
    {
    }

    protected virtual void SetMessage()
    {
    }

    public override void Show(UIObject obj)
    {
        // Subclasses fill in their content here, before the popup is shown.
        SetMessage();
        base.Show(obj);
    }

    public override T Show<T>()
    {
        SetMessage();
        return base.Show<T>();
    }
}
