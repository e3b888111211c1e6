/// <summary>
/// Shared UI system that passes show and hide straight to the objects; HideAll goes through every
/// registered instance, not only the visible ones, and hides those of type T.
/// </summary>
public class UISharedSystem : UISystem<UISharedObject>
{
    // Methods
    public override void Hide(UIObject obj)
    {
        obj.Hide(obj);
    }

    public override void HideAll<T>()
    {
        for (int i = 0; i < instances.Count; i++)
        {
            UISharedObject instance = instances[i];
            if (instance is T)
            {
                instance.HideAll<T>();
            }
        }
    }

    public override K Hide<K>()
    {
        return Get<K>().Hide<K>();
    }

    public override void Show(UIObject obj)
    {
        obj.Show(obj);
    }

    public override K Show<K>()
    {
        return Get<K>().Show<K>();
    }
}
