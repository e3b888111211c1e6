using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Gives the game's database assets by type, and the resources of a type across them.
/// Each database is loaded on first use: the built-in asset of its type's name, else an empty one.
/// For each concrete class of a component type asked for that no database holds, the stand-in answers
/// with one blank placeholder prefab (Resources.Load), as the game's prefab database would hold one
/// prefab per class.
/// </summary>
public static class DatabaseHandler
{
    private static readonly Dictionary<Type, IDatabase> databases = new Dictionary<Type, IDatabase>();
    private static readonly Dictionary<Type, IList<Object>> placeholderPrefabs = new Dictionary<Type, IList<Object>>();

    public static T GetDatabaseOfType<T>() where T : ScriptableObject, IDatabase
    {
        IDatabase database;
        if (!databases.TryGetValue(typeof(T), out database) || (database as Object) == null)
        {
            T created = Resources.Load<T>(typeof(T).Name);
            if (created == null)
            {
                created = ScriptableObject.CreateInstance<T>();
            }
            created.name = typeof(T).Name;
            databases[typeof(T)] = created;
            database = created;
        }
        return (T)database;
    }

    public static ReadOnlyCollection<T> GetAllResourcesOfType<T>() where T : Object
    {
        List<T> found = new List<T>();
        foreach (IDatabase database in databases.Values)
        {
            if (database.HandlesTypeOf<T>())
            {
                found.AddRange(database.GetAllResourcesOfType<T>());
            }
        }

        if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            IList<Object> prefabs = GetPlaceholderPrefabs(typeof(T));
            for (int i = 0; i < prefabs.Count; i++)
            {
                if (prefabs[i] != null && !found.Exists(f => f.GetType() == prefabs[i].GetType()))
                {
                    found.Add((T)prefabs[i]);
                }
            }
        }
        return found.AsReadOnly();
    }

    private static IList<Object> GetPlaceholderPrefabs(Type type)
    {
        IList<Object> prefabs;
        if (placeholderPrefabs.TryGetValue(type, out prefabs))
        {
            return prefabs;
        }

        prefabs = new List<Object>();
        foreach (Type candidate in type.Assembly.GetTypes())
        {
            if (type.IsAssignableFrom(candidate) && !candidate.IsAbstract && !candidate.ContainsGenericParameters)
            {
                Object prefab = Resources.Load(candidate.Name, candidate);
                if (prefab != null)
                {
                    prefabs.Add(prefab);
                }
            }
        }
        placeholderPrefabs[type] = prefabs;
        return prefabs;
    }
}
