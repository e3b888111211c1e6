using UnityEngine;
using Debug = UnityEngine.Debug;

public class MonkeyBrainList : Database<MonkeyBrain>
{
#pragma warning disable 0414

    /// <summary>
    /// Get a brain with a given difficulty
    /// </summary>
    /// <param name="type">Bot difficulty</param>
    public MonkeyBrain GetBrainByDifficulty(golf.ownership_info.level_type type)
    {
        // Returns the first brain with this Type, or null if none has it. A null entry in
        // resources throws here, because Type is read without a null check.
        return resources.Find(x => x.Type == type);
    }
#pragma warning restore 0414
}
