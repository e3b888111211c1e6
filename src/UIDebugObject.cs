/// <summary>
/// UI object on the debug layer that shows and hides at once, with no animation and no UIManager
/// approval check, raising its start and end events back to back; Awake sets the Debug base offset
/// after the base setup.
/// </summary>
public abstract class UIDebugObject : UIObject
{
    // Methods
    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Debug;
    }

    public override void Hide(UIObject obj)
    {
        InvokeHideStart();
        InvokeHideEnd();
        gameObject.SetActive(false);
    }

    public override void HideAll<T>()
    {
        Hide<T>();
    }

    public override T Hide<T>()
    {
        InvokeHideStart();
        InvokeHideEnd();
        gameObject.SetActive(false);
        return this as T;
    }

    public override void Show(UIObject obj)
    {
        InvokeShowStart();
        Offset = (int)BaseOffset;
        gameObject.SetActive(true);
        InvokeShowEnd();
    }

    public override T Show<T>()
    {
        InvokeShowStart();
        Offset = (int)BaseOffset;
        gameObject.SetActive(true);
        InvokeShowEnd();
        return this as T;
    }
}
