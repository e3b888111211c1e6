using System.Collections.Generic;
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Destroys every descendant of the transform, deepest first (at once when immediate,
    /// otherwise at the end of the frame).
    /// </summary>
    public static void DestroyChildrenRecursive(this Transform transform, bool immediate = false)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            child.DestroyChildrenRecursive(immediate);
            if (immediate)
            {
                Object.DestroyImmediate(child.gameObject);
            }
            else
            {
                Object.Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Puts the list in a random order.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            Swap(list, i, UnityEngine.Random.Range(0, i + 1));
        }
    }

    /// <summary>
    /// Puts the list in an order given by the seed: the same seed gives the same order everywhere.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, int seed)
    {
        System.Random random = new System.Random(seed);
        for (int i = list.Count - 1; i > 0; i--)
        {
            Swap(list, i, random.Next(i + 1));
        }
    }

    /// <summary>
    /// A random element (default when the list is empty).
    /// </summary>
    public static T Random<T>(this IList<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// A random element, the middle ones most likely: the index is drawn from a normal distribution
    /// centred on the middle of the list, with a sixth of its length as standard deviation.
    /// </summary>
    public static T GaussRandom<T>(this IList<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }

        float u1 = Mathf.Max(1e-6f, 1f - UnityEngine.Random.value);
        float u2 = UnityEngine.Random.value;
        float gauss = Mathf.Sqrt(-2f * Mathf.Log(u1)) * Mathf.Cos(2f * Mathf.PI * u2);
        float centre = (list.Count - 1) * 0.5f;
        int index = Mathf.Clamp(Mathf.RoundToInt(centre + gauss * list.Count / 6f), 0, list.Count - 1);
        return list[index];
    }

    /// <summary>
    /// The point of segment a-b nearest to this point; grade tells where it is on the segment
    /// (0 at a, 1 at b).
    /// </summary>
    public static Vector3 GetSpPoint(this Vector3 point, Vector3 a, Vector3 b, out float grade)
    {
        Vector3 ab = b - a;
        float lengthSquared = ab.sqrMagnitude;
        grade = lengthSquared > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / lengthSquared) : 0f;
        return a + ab * grade;
    }

    /// <summary>
    /// The text with its first letter in upper case.
    /// </summary>
    public static string Capitalize(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        return char.ToUpperInvariant(text[0]) + text.Substring(1);
    }

    public static int CountChars(this string text, char c)
    {
        int count = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == c)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The index of the n-th (from 1) occurrence of c in the text, or -1.
    /// </summary>
    public static int N_IndexOf(this string text, char c, int n)
    {
        if (n <= 0)
        {
            return -1;
        }
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == c)
            {
                n--;
                if (n == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// The horizontal direction (y = 0, normalized) from one point towards another.
    /// </summary>
    public static Vector3 XZLookDirection(Vector3 from, Vector3 to)
    {
        Vector3 direction = to - from;
        direction.y = 0f;
        return direction.normalized;
    }

    public static string AddRichTextTags(this string text, RichTextTag tag)
    {
        return RichTextTag.AddRichTextTags(text, tag);
    }

    private static void Swap<T>(IList<T> list, int i, int j)
    {
        T temp = list[i];
        list[i] = list[j];
        list[j] = temp;
    }
}
