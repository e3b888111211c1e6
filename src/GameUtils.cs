using System.Collections.Generic;
using UnityEngine;

public static class GameUtils
{
    /// <summary>
    /// The first descendant of parent (depth first) with the given name, or null.
    /// </summary>
    public static Transform FindChildRecursive(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChildRecursive(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// All components of type T on root and its descendants, active or not.
    /// </summary>
    public static T[] GetAllComponents<T>(Transform root) where T : Component
    {
        return root.GetComponentsInChildren<T>(true);
    }

    /// <summary>
    /// The part of str before the last occurrence of separator; all of str when separator is not in it.
    /// </summary>
    public static string GetSubstringBeforeLastOcurrenceOf(string str, string separator)
    {
        if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(separator))
        {
            return str;
        }
        int index = str.LastIndexOf(separator, System.StringComparison.Ordinal);
        return index >= 0 ? str.Substring(0, index) : str;
    }

    /// <summary>
    /// The part of str before the first occurrence of separator; all of str when separator is not in it.
    /// </summary>
    public static string GetSubstringBeforeFirstOcurrenceOf(string str, string separator)
    {
        if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(separator))
        {
            return str;
        }
        int index = str.IndexOf(separator, System.StringComparison.Ordinal);
        return index >= 0 ? str.Substring(0, index) : str;
    }

    public static string GetTag(GameObject gameObject)
    {
        return gameObject.tag;
    }

    public static string GetTag(Collider collider)
    {
        return collider.gameObject.tag;
    }

    /// <summary>
    /// A random element of the list (default when it is empty).
    /// </summary>
    public static T Random<T>(List<T> list)
    {
        if (list == null || list.Count == 0)
        {
            return default(T);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Puts an animation back on its first frame, stopped.
    /// </summary>
    public static void Reset(Animation animation)
    {
        if (animation == null)
        {
            return;
        }
        animation.Rewind();
        animation.Sample();
        animation.Stop();
    }
}
