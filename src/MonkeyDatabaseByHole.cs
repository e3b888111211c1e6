using System;

[Serializable]
public class MonkeyDatabaseByHole : Database<MonkeyDatabase>
{
#pragma warning disable 0414
    public int serializedValue;

    /// <summary>
    /// Get a database with a given difficulty
    /// </summary>
    /// <param name="type">Bot difficulty</param>
    public MonkeyDatabase GetDatabaseByDifficulty(golf.ownership_info.level_type type)
    {
        // Null entries are skipped. The first match wins, and the result is null if nothing
        // matches.
        return resources.Find(x => x != null && x.Type == type);
    }
#pragma warning restore 0414
}
