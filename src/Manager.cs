using UnityEngine;

/// <summary>
/// Base of the game's singleton components: the one awake instance of T is reachable as
/// Manager&lt;T&gt;.Instance (or Get()) until it is destroyed.
/// </summary>
public class Manager<T> : MonoBehaviour where T : Manager<T>
{
    private static T instance;

    public static T Instance
    {
        get { return instance; }
    }

    public static T Get()
    {
        return instance;
    }

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Debug.LogWarning("A second " + typeof(T).Name + " woke up; " + instance.name + " stays the instance");
            return;
        }
        instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
