using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of one prefab under one parent: GetItemFromPool hands out an active copy (a
/// released one when there is one) and ReleaseItem deactivates a copy and keeps it for reuse.
/// </summary>
public class QueuePool<T> where T : Component
{
    private readonly T prefab;
    private readonly Transform parent;
    private readonly Queue<T> free = new Queue<T>();

    public QueuePool(T prefab, Transform parent, int initialCount)
    {
        this.prefab = prefab;
        this.parent = parent;
        for (int i = 0; i < initialCount; i++)
        {
            T item = Object.Instantiate(prefab, parent);
            item.gameObject.SetActive(false);
            free.Enqueue(item);
        }
    }

    public T GetItemFromPool()
    {
        T item = null;
        while (free.Count > 0 && item == null)
        {
            // Copies destroyed meanwhile (e.g. with their parent) are dropped.
            item = free.Dequeue();
        }
        if (item == null)
        {
            item = Object.Instantiate(prefab, parent);
        }
        item.gameObject.SetActive(true);
        return item;
    }

    public void ReleaseItem(T item)
    {
        if (item == null || free.Contains(item))
        {
            return;
        }
        item.gameObject.SetActive(false);
        free.Enqueue(item);
    }
}
