/*
 * Stores a set of online time records in PlayerPrefs as one JSON string and rebuilds them later.
 * Save wraps the records in a list under a single root key, or deletes the stored key when given
 * null or an empty dictionary. Load reads that string back, drops malformed or incomplete entries
 * and keys the result by user id. A record needs a non-empty id and display name both to be
 * written and to be kept on load. Each write or delete ends with PlayerPrefs.Save so the change is
 * flushed.
 */
using System.Collections.Generic;
using DALTETEC.JSON;
using UnityEngine;

// Saves and loads online time records from PlayerPrefs.
public static class OnlineTimeRecordsPersistence
{
    /// <summary>
    /// PlayerPrefs key that holds the whole JSON document; it has the same text as the JSON root
    /// key, but the two constants are used independently.
    /// </summary>
    private const string pprefsKey_onlineTimeRecords = "online_time_records";

    // JSON keys
    private const string jsonKey_root = "online_time_records";
    private const string jsonKey_id = "id";
    private const string jsonKey_name = "name";
    private const string jsonKey_reception_ts = "reception_ts";

    // Clears the current saved records.
    public static void Clear()
    {
        // Delete the current saved key.
        PlayerPrefs.DeleteKey(pprefsKey_onlineTimeRecords);

        // Save the new data.
        PlayerPrefs.Save();
    }

    // Saves the given records.
    public static void Save(Dictionary<string, OnlineTimeRecord> recordsById)
    {
        // Null or empty input removes the saved key instead of writing an empty document; a
        // non-empty dictionary whose records all fail CanBeSaved still writes a root holding an
        // empty list.
        if(recordsById != null && recordsById.Count > 0)
        {
            PlayerPrefs.SetString(pprefsKey_onlineTimeRecords, Json.Serialize(BuildJsonDict(recordsById)));
        }
        else
        {
            PlayerPrefs.DeleteKey(pprefsKey_onlineTimeRecords);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Produces the top-level object holding the record list under the root key, which is the shape
    /// BuildRecordsList looks for when loading.
    /// </summary>
    private static Dictionary<string, object> BuildJsonDict(Dictionary<string, OnlineTimeRecord> recordsById)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add(jsonKey_root, BuildJsonList(recordsById));
        return dict;
    }

    private static List<object> BuildJsonList(Dictionary<string, OnlineTimeRecord> recordsById)
    {
        List<object> list = new List<object>();

        // The dictionary keys are not written; each record's own user id is stored, and Load
        // rebuilds the keys from that id.
        foreach(KeyValuePair<string, OnlineTimeRecord> kvp in recordsById)
        {
            OnlineTimeRecord rec = kvp.Value;
            if(CanBeSaved(rec))
            {
                list.Add(BuildJsonDict(rec));
            }
        }

        return list;
    }

    /// <summary>
    /// Uses the same id and name test as IsValid on the load side, so anything written here passes
    /// validation when it is read back.
    /// </summary>
    private static bool CanBeSaved(OnlineTimeRecord record)
    {
        return (record != null && !string.IsNullOrEmpty(record.UserDetails.Id) && !string.IsNullOrEmpty(record.UserDetails.DisplayName));
    }

    /// <summary>
    /// Each record becomes an object with id, name and reception timestamp entries, matching the
    /// keys ParseOnlineTimeRecord reads.
    /// </summary>
    private static Dictionary<string, object> BuildJsonDict(OnlineTimeRecord record)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add(jsonKey_id, record.UserDetails.Id);
        dict.Add(jsonKey_name, record.UserDetails.DisplayName);
        dict.Add(jsonKey_reception_ts, record.ReceptionTimestamp);

        return dict;
    }

    // Loads the saved records, returns the dictionary.
    public static Dictionary<string, OnlineTimeRecord> Load()
    {
        string jsonString= PlayerPrefs.GetString(pprefsKey_onlineTimeRecords, string.Empty);
        return BuildTimeRecordsFromJson(jsonString);
    }

    private static Dictionary<string, OnlineTimeRecord> BuildTimeRecordsFromJson(string jsonString)
    {
        // When nothing is saved, GetString returns the empty default, and the caller gets an empty
        // dictionary rather than null.
        if(string.IsNullOrEmpty(jsonString))
        {
            return new Dictionary<string, OnlineTimeRecord>();
        }

        Dictionary<string, OnlineTimeRecord> recordsDict = new Dictionary<string, OnlineTimeRecord>();

        // Get deserialized records list
        List<object> recordsList = BuildRecordsList(Json.Deserialize(jsonString) as Dictionary<string, object>);

        // A deserialized value that is not an object, or lacks a root list, has already become an
        // empty list here, so the loop then runs zero times.
        int numRecords = recordsList.Count;
        for(int i = 0; i < numRecords; ++i)
        {
            // Get the single record
            OnlineTimeRecord record = BuildTimeRecord(recordsList[i]);

            // Ignore bad records
            if(!IsValid(record))
            {
                continue;
            }

            // Avoid duplicate entries
            if(!recordsDict.ContainsKey(record.UserDetails.Id))
            {
                // When an id appears twice, the first record in list order is kept: two entries
                // for id A with timestamps 10 then 20 leave the one with 10.
                recordsDict.Add(record.UserDetails.Id, record);
            }
        }

        return recordsDict;
    }

    private static List<object> BuildRecordsList(Dictionary<string, object> dict)
    {
        if(dict == null || !dict.ContainsKey(jsonKey_root))
        {
            return new List<object>();
        }

        // The root value must be a list; any other type is handled the same as a missing root.
        List<object> recordsList = dict[jsonKey_root] as List<object>;
        if(recordsList == null)
        {
            return new List<object>();
        }

        return recordsList;
    }

    private static OnlineTimeRecord BuildTimeRecord(object deserializedRecord)
    {
        Dictionary<string, object> recordDict = deserializedRecord as Dictionary<string, object>;
        if(recordDict == null)
        {
            // Entries that are not objects map to the null object, whose empty id and name make
            // IsValid reject it, so the loader never receives null from here.
            return OnlineTimeRecord.NullObject;
        }

        return ParseOnlineTimeRecord(recordDict);
    }

    private static OnlineTimeRecord ParseOnlineTimeRecord(Dictionary<string, object> deserializedRecord)
    {
        // Parse values
        string id = ParseStringValue(deserializedRecord,    jsonKey_id);
        // Missing keys fall back to an empty string or zero; an empty id or name then gets the
        // record dropped, while a missing timestamp alone keeps it with 0.
        string name = ParseStringValue(deserializedRecord,  jsonKey_name);
        long timestamp = ParseLongValue(deserializedRecord, jsonKey_reception_ts);

        // Return a brand new online time record.
        return new OnlineTimeRecord()
        {
            UserDetails = new CoreUserDetails(id, name),
            ReceptionTimestamp = timestamp
        };
    }

    // Parses a string value from a dictionary deserialized from JSON data.
    private static string ParseStringValue(Dictionary<string, object> dict, string key)
    {
        if(dict != null && dict.ContainsKey(key))
        {
            return (string)(dict[key]);
        }

        return string.Empty;
    }

    // Parses a long value from a dictionary deserialized from JSON data.
    private static long ParseLongValue(Dictionary<string, object> dict, string key)
    {
        if(dict != null && dict.ContainsKey(key))
        {
            return (long)(dict[key]);
        }

        return 0;
    }

    private static bool IsValid(OnlineTimeRecord record)
    {
        // Needs no null check on record because BuildTimeRecord returns the null object, never
        // null, for malformed entries.
        return (!string.IsNullOrEmpty(record.UserDetails.Id) && !string.IsNullOrEmpty(record.UserDetails.DisplayName));
    }
}
