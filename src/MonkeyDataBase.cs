/*
 * Stores recorded shot paths as a ScriptableObject asset and picks one to replay for a given spawn
 * point and par. AddRecord keeps records sorted by shot count, and each filter or removal method
 * calls SetupRecords afterwards to renumber Id and call SetName. GetRandomRecord takes weighted
 * calibrations that choose a target shot count relative to par. If nothing matches that count, it
 * falls back to any record for the spawn point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;


[Serializable]
public class MonkeyDatabase : ScriptableObject
{
    public golf.ownership_info.level_type Type;

    [SerializeField]
    List<MonkeyRecord> records = new List<MonkeyRecord>();


    public int RecordsCount { get { return records.Count; } }
    /// <summary>
    /// Scans every record on each read.
    /// </summary>
    public int NotTestedRecordsCount { get { return records.Where(x => x.Status == MonkeyRecordStatus.NotTested).Count(); } }


    public void AddRecord(MonkeyRecord record)
    {
        records.Add(record);
        // Sorts ascending by ShotsCount after each add, so record indexes follow shot count.
        // List.Sort is not stable, so records with equal counts may change order.
        records.Sort((x1, x2) => { return x1.Path.ShotsCount.CompareTo(x2.Path.ShotsCount); });
    }

    public void RemoveRecord(MonkeyRecord record)
    {
        records.Remove(record);
        SetupRecords();
    }

    public MonkeyRecord GetRandomRecord()
    {
        return records.Random();
    }

    public MonkeyRecord GetRecordByIndex(int index)
    {
        // Indexes at or past the end return null.
        if (index < records.Count)
        {
            return records[index];
        }
        return null;
    }

    public void ClearRecords()
    {
        records.Clear();
    }

    public void ClearAboveShotsCount(int count)
    {
        records.RemoveAll(x => x.Path.ShotsCount > count);
        SetupRecords();
    }

    public void ClearBelowShotsCount(int count)
    {
        records.RemoveAll(x => x.Path.ShotsCount < count);
        SetupRecords();
    }

    public void FilterBySpawnPointId(int spawnPointId)
    {
        records.RemoveAll(x => x.SpawnPointId != spawnPointId);
        SetupRecords();
    }

    public void RemoveByStatus(MonkeyRecordStatus status)
    {
        records.RemoveAll(x => x.Status == status);
        SetupRecords();
    }

    public void ChangeStatus(MonkeyRecordStatus testingStatusA, MonkeyRecordStatus testingStatusB)
    {
        // Moves every record in the first status to the second, then renumbers.
        records.Where(x => x.Status == testingStatusA).ToList().ForEach(x => x.Status = testingStatusB);
        SetupRecords();
    }

    public void RenameScene(string renameSceneField)
    {
        records.ForEach(x => x.HoleSceneName = renameSceneField);
        SetupRecords();
    }


    /// <summary>
    /// Recomputes derived data after any change: each record's Id becomes its current list
    /// position, so Ids run 0 to count-1.
    /// </summary>
    public void SetupRecords()
    {
        var count = records.Count;
        recordsMapListBySpawnPointID.Clear();

        for (var i = 0; i < count; i++)
        {
            var rec = records[i];
            rec.Id = i;
            rec.SetName();

            if (!recordsMapListBySpawnPointID.ContainsKey(rec.SpawnPointId))
            {
                list.Clear();
                list.Add(rec);
                recordsMapListBySpawnPointID.Add(rec.SpawnPointId, list);
            }

            recordsMapListBySpawnPointID[rec.SpawnPointId].Add(records[i]);
        }
    }

    public void Save()
    {
    }

    /// <summary>
    /// Scratch lists reused across calls and cleared before use.
    /// </summary>
    List<MonkeyRecord> recs = new List<MonkeyRecord>();
    List<MonkeyRecord> newRecs = new List<MonkeyRecord>();
    List<MonkeyRecord> list = new List<MonkeyRecord>();
    Dictionary<int, List<MonkeyRecord>> recordsMapListBySpawnPointID = new Dictionary<int, List<MonkeyRecord>>();


    public MonkeyRecord GetRandomRecord(int spawnPointId, int par, MonkeyBrain.Calibration[] calibrations)
    {
        recs.Clear();

        for (int i = 0; i < records.Count; i++)
        {
            var record = records[i];
            // Only records whose SpawnPointId is one greater than the passed spawnPointId are
            // candidates.
            if (record.SpawnPointId == spawnPointId + 1)
            {
                recs.Add(record);
            }
        }

        if (recs != null && recs.Count > 0)
        {
            bool rateFound = false;
            // Allows up to 50 weighted draws to find a calibration with matching records before
            // falling back.
            int loop = 50;


            newRecs.Clear();
            do
            {
                // Clamping to 0.99 keeps rand below 1, so calibration rates that add up to 1
                // always select one.
                float rand = Mathf.Clamp(Random.value, 0f, 0.99f);
                var sumRate = 0f;


                for (int i = 0; i < calibrations.Length; i++)
                {
                    MonkeyBrain.Calibration calib = calibrations[i];

                    sumRate += calib.Rate;
                    // Picks the first calibration whose running total exceeds rand. Example: rates
                    // 0.2, 0.5, 0.3 and rand 0.6 give sums 0.2 then 0.7, so the second calibration
                    // is chosen. With par 4 and DistanceFromPar 1, it collects 5-shot records.
                    if (rand < sumRate)
                    {
                        for (int j = 0; j < recs.Count; j++)
                        {
                            var r = recs[j];
                            if (r.Path.ShotsCount == par + calib.DistanceFromPar)
                            {
                                newRecs.Add(r);
                            }
                        }

                        if (newRecs != null && newRecs.Count > 0)
                        {
                            rateFound = true;
                        }
                        // Stops after the first chosen calibration even when it has no matching
                        // records, so the do-while loop draws again.
                        break;
                    }
                }

                loop--;
            } while (rateFound == false && loop > 0);


            if (newRecs != null && newRecs.Count > 0)
            {
                return newRecs.Random();
            }
            else
            {
                // With no record at any drawn target count, the result comes from all records for
                // the spawn point.
                return recs.Random();
            }
        }

        // Null means no record exists for that spawn point.
        return null;
    }
}
