/// <summary>
/// A database of per-hole bot databases that can be appended to, cleared or pruned by environment.
/// UnloadForEnv iterates backwards so RemoveAt never shifts items not yet visited, and it drops
/// nulls and entries whose lowercased name contains env; env is not lowercased, so one with
/// capitals matches only nulls.
/// </summary>
public class MonkeyDatabaseByHoleList : Database<MonkeyDatabaseByHole>
{
#pragma warning disable 0414
    public void Add(MonkeyDatabaseByHole data)
    {
        resources.Add(data);
    }

    public void Clear()
    {
        resources.Clear();
    }

    public void UnloadForEnv(string env)
    {
        for (int i = resources.Count - 1; i >= 0; i--)
        {
            var holeDB = resources[i];
            if (holeDB == null || holeDB.name.ToLower().Contains(env))
            {
                resources.RemoveAt(i);
            }
        }
    }
#pragma warning restore 0414
}
