/// <summary>
/// Animated UI object placed on the Shared offset layer.
/// </summary>
public abstract class UISharedObject : UIAnimatedObject
{
    // Methods
    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Shared;
    }
}
