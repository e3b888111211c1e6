using System;
using System.Collections.Generic;

/// <summary>
/// A pool of recycled instances of one type, shared by the whole game.
/// Register gives the factory that makes new instances; GetInstance hands out a free instance
/// (or a new one when none is free) and RecycleInstance gives it back for reuse.
/// </summary>
public static class Pool<T> where T : class
{
    private static Func<T> factory;
    private static readonly Stack<T> free = new Stack<T>();
    private static readonly HashSet<T> freeSet = new HashSet<T>();
    private static readonly HashSet<T> inUse = new HashSet<T>();

    /// <summary>
    /// Sets the factory and makes preloadCount instances ready to hand out.
    /// </summary>
    public static void Register(Func<T> create, int preloadCount)
    {
        factory = create;
        for (int i = 0; i < preloadCount; i++)
        {
            T instance = factory();
            if (instance != null && freeSet.Add(instance))
            {
                free.Push(instance);
            }
        }
    }

    /// <summary>
    /// Forgets the factory and every instance of the pool, calling onRelease (if given) on each.
    /// </summary>
    public static void DeRegister(Action<T> onRelease)
    {
        List<T> all = new List<T>(free);
        all.AddRange(inUse);
        free.Clear();
        freeSet.Clear();
        inUse.Clear();
        factory = null;

        if (onRelease != null)
        {
            for (int i = 0; i < all.Count; i++)
            {
                onRelease(all[i]);
            }
        }
    }

    /// <summary>
    /// Hands out a free instance, or a new one from the factory, after calling onGet (if given) on it.
    /// </summary>
    public static T GetInstance(Action<T> onGet)
    {
        T instance = null;
        while (free.Count > 0 && instance == null)
        {
            instance = free.Pop();
            freeSet.Remove(instance);
            if (IsDestroyed(instance))
            {
                instance = null;
            }
        }

        if (instance == null)
        {
            if (factory == null)
            {
                throw new InvalidOperationException("Pool<" + typeof(T).Name + "> is not registered");
            }
            instance = factory();
        }

        inUse.Add(instance);
        if (onGet != null)
        {
            onGet(instance);
        }
        return instance;
    }

    /// <summary>
    /// Takes an instance back for reuse, after calling onRecycle (if given) on it.
    /// An instance that is already free is left alone.
    /// </summary>
    public static void RecycleInstance(T instance, Action<T> onRecycle)
    {
        if (instance == null || freeSet.Contains(instance))
        {
            return;
        }

        inUse.Remove(instance);
        if (onRecycle != null)
        {
            onRecycle(instance);
        }
        freeSet.Add(instance);
        free.Push(instance);
    }

    // A destroyed engine object compares equal to null through its == operator.
    private static bool IsDestroyed(T instance)
    {
        UnityEngine.Object engineObject = instance as UnityEngine.Object;
        return !ReferenceEquals(engineObject, null) && engineObject == null;
    }
}
