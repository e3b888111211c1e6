/*
 * A serializable record of one bot run from a hole spawn point with its shot path and test status;
 * SetName builds the label that ToString returns.
 */
using System;
using UnityEngine;


[Serializable]
public class MonkeyRecord
{
    public int Id;
    public string HoleSceneName;
    public int SpawnPointId;
    public MonkeyRecordStatus Status;
    public MonkeyPath Path = new MonkeyPath();

    [SerializeField]
    string name;

    public void SetName()
    {
        // For example, Id 7, hole Hole01, spawn point 2, 12 shots and Tested give
        // Record007_Hole01_SP02_012Shots, then a tab, a smiley, a tab and [TESTED]; any other
        // status besides NotTested is labelled DISCARDED.
        name = "Record" + Id.ToString("000") + "_" + HoleSceneName + "_SP" + SpawnPointId.ToString("00")
                     + "_" + Path.ShotsCount.ToString("000") + "Shots"
                     + (Status == MonkeyRecordStatus.Tested ? "\t☺\t[TESTED]" : (Status == MonkeyRecordStatus.NotTested ? "\t \t[NOT TESTED]" : "\t~\t[DISCARDED]"));
    }

    /// <summary>
    /// Returns null until SetName runs, unless a name was already deserialized.
    /// </summary>
    public override string ToString()
    { return name; }
}
