/*
 * Loads every resource of type T once, at construction. Get returns a new copy of the first
 * resource that carries a T2 component, or throws if none does.
 */
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// Instantiates and keeps link between different managers and the UIObjects they spawn
/// </summary>
public class UIFactory<T> : IFactory, IGettable where T : UIObject
{
    private ReadOnlyCollection<T> resources;

    public UIFactory()
    {
        this.resources = DatabaseHandler.GetAllResourcesOfType<T>();
    }

    T2 IGettable.Get<T2>()
    {
        for (int i = 0; i < resources.Count; ++i)
        {
            T2 t2 = resources[i].GetComponent<T2>();
            if (t2 != null)
            {
                T2 t2clone = (T2)Object.Instantiate(t2);
                // Instantiate adds a "(Clone)" suffix to the name, so the original name is copied
                // back.
                t2clone.name = t2.name;

                return t2clone;
            }
        }

        throw new UnityException(typeof(T) + " not found in " + typeof(UIFactory<T>));
    }
}
