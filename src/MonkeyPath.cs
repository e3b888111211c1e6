/*
 * A serializable ordered list of bot shots. Init records the current count as OriginalShotsCount
 * so it can be compared after AddShot appends more; as an auto-property, that count is not
 * serialized and stays 0 until Init runs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MonkeyPath
{
    [UnityEngine.SerializeField]
    List<MonkeyShot> shots = new List<MonkeyShot>();


    public int ShotsCount { get { return shots.Count; } }
    public int OriginalShotsCount { get; private set; }


    public void Init()
    {
        OriginalShotsCount = shots.Count;
    }

    public void AddShot(MonkeyShot shot)
    {
        shots.Add(shot);
    }

    public MonkeyShot GetShotByIndex(int index)
    {
        // An index at or past the end returns null, but a negative index still throws from the
        // list.
        if (index >= ShotsCount) return null;

        return shots[index];
    }
}
