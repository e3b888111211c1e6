using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A database asset: a list of resources of type T, looked up by name.
/// The stand-in ships no assets, so a name the list does not hold is answered with the engine
/// stand-in's blank placeholder for it (Resources.Load), which is then kept in the list.
/// </summary>
public class Database<T> : ScriptableObject, IDatabase where T : Object
{
    [SerializeField]
    protected List<T> resources = new List<T>();

    public bool HandlesTypeOf<K>() where K : Object
    {
        return typeof(K).IsAssignableFrom(typeof(T)) || typeof(T).IsAssignableFrom(typeof(K));
    }

    public ReadOnlyCollection<K> GetAllResourcesOfType<K>() where K : Object
    {
        List<K> found = new List<K>();
        for (int i = 0; i < resources.Count; i++)
        {
            K resource = resources[i] as K;
            if (resource != null)
            {
                found.Add(resource);
            }
        }
        return found.AsReadOnly();
    }

    public K Get<K>(string name) where K : Object
    {
        for (int i = 0; i < resources.Count; i++)
        {
            if (resources[i] != null && resources[i].name == name)
            {
                K resource = resources[i] as K;
                if (resource != null)
                {
                    return resource;
                }
            }
        }

        K placeholder = Resources.Load<K>(name);
        if (placeholder != null)
        {
            placeholder.name = name;
            T asResource = placeholder as T;
            if (asResource != null)
            {
                resources.Add(asResource);
            }
        }
        return placeholder;
    }

    /// <summary>
    /// Adds the resources of type T found under the given folders of Resources whose names hold every
    /// word of filters (words of the form "t:Type" name the type, which is T, and are skipped).
    /// </summary>
    public void Load(string filters, string[] searchInFolders)
    {
        string[] words = string.IsNullOrEmpty(filters) ? new string[0] : filters.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        for (int f = 0; f < searchInFolders.Length; f++)
        {
            T[] loaded = Resources.LoadAll<T>(searchInFolders[f]);
            for (int i = 0; i < loaded.Length; i++)
            {
                if (MatchesFilters(loaded[i].name, words) && !resources.Contains(loaded[i]))
                {
                    resources.Add(loaded[i]);
                }
            }
        }
    }

    /// <summary>
    /// Drops the entries that hold no resource, and reports them.
    /// </summary>
    public void CheckAllResources()
    {
        int missing = resources.RemoveAll(x => x == null);
        if (missing > 0)
        {
            Debug.LogError(name + ": " + missing + " resource(s) of type " + typeof(T).Name + " were missing");
        }
    }

    private static bool MatchesFilters(string resourceName, string[] words)
    {
        for (int i = 0; i < words.Length; i++)
        {
            if (!words[i].StartsWith("t:") && resourceName.IndexOf(words[i], StringComparison.OrdinalIgnoreCase) < 0)
            {
                return false;
            }
        }
        return true;
    }
}
