/*
 * Loads lucky-shot disc settings and prize sets from two configuration lists, then answers lookups
 * by ID. OnConfigFileProcessed must run before any getter, because both dictionaries start out
 * null. Disc rows go straight into a dictionary keyed by DiscID. Prize rows pair three
 * comma-separated columns by position, and any row whose columns fail to match or parse is dropped
 * without notice.
 */
using System.Collections.Generic;
using UnityEngine;
public class LuckyShotConfigHandler : ConfigHandler
{
    public class LuckyShotDiscConfig
    {
        public int DiscID;
        public float DiscInnerRadius;
        public float DiscOuterRadius;
        public float AdditionalOuterRadius;
        public UnityEngine.Color DiscColor;
    }

    public class LuckyShotPrizeConfig
    {
        public int PrizeSetID;
        public string PrizeTag;
        public List<KeyValuePair<string, int>> PrizesList;
        public List<int> IconIDs;
    }

    private Dictionary<int, LuckyShotDiscConfig> discsConfigsByID = null;
    private Dictionary<int, LuckyShotPrizeConfig> prizesConfigsByID = null;

    public LuckyShotConfigHandler()
    {

    }

    public override void OnConfigFileProcessed()
    {
        discsConfigsByID = new Dictionary<int, LuckyShotDiscConfig>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("luckyShotDiscs", false);
        foreach (var row in rows)
        {
            LuckyShotDiscConfig conf = new LuckyShotDiscConfig();
            conf.DiscID = row.GetInt("DiscID", 0);
            conf.DiscInnerRadius = row.GetFloat("DiscInnerRadius", 0);
            conf.DiscOuterRadius = row.GetFloat("DiscOuterRadius", 0);
            conf.AdditionalOuterRadius = row.GetFloat("AdditionalOuterRadius", 0);
            conf.DiscColor = row.GetColor("DiscColor");

            // A repeated DiscID makes Add throw, and nothing here catches it, so the exception
            // leaves OnConfigFileProcessed and later rows are never read.
            discsConfigsByID.Add(conf.DiscID, conf);
        }

        // create golden shot prizes config
        prizesConfigsByID = new Dictionary<int, LuckyShotPrizeConfig>();

        rows = ConfigurationParser.GetList("luckyShotPrizes", false);
        foreach (var row in rows)
        {
            LuckyShotPrizeConfig conf = new LuckyShotPrizeConfig();
            conf.PrizeSetID = row.GetInt("PrizeSetID", 0);
            conf.PrizeTag = row.GetString("PrizeTag");

            try
            {
                string prizeTypes = row.GetString("PrizesType");
                string prizeAmounts = row.GetString("PrizesAmount");
                string prizeIconIds = row.GetString("PrizesIconID");

                List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();
                List<int> spriteIDs = new List<int>();

                string[] types = prizeTypes.Split(',');
                string[] amounts = prizeAmounts.Split(',');
                string[] iconIds = prizeIconIds.Split(',');

                // All three columns must split into the same count: types "coins,gems", amounts
                // "100,5" and icons "3" give 2, 2 and 1, so the row is rejected.
                if (amounts.Length != types.Length || iconIds.Length != types.Length)
                {
                    throw new UnityEngine.UnityException("Amount and Type are not of the same count!");
                }

                // Entries are paired by index: types "coins,gems", amounts "100,5" and icons "3,7"
                // yield (coins,100) and (gems,5) with icon IDs 3 then 7. This keeps PrizesList and
                // IconIDs aligned.
                for (int i = 0; i < types.Length; i++)
                {
                    string key = types[i];
                    // int.Parse throws on an empty or non-numeric piece, and the catch below then
                    // skips the whole row.
                    int value = int.Parse(amounts[i]);
                    int value2 = int.Parse(iconIds[i]);

                    KeyValuePair<string, int> newItem = new KeyValuePair<string, int>(key, value);
                    list.Add(newItem);
                    spriteIDs.Add(value2);
                }

                conf.PrizesList = list;
                conf.IconIDs = spriteIDs;

                // Reached only after every piece parses, so stored entries are always complete. A
                // repeated PrizeSetID throws here and is swallowed, so the first set with that ID
                // is kept.
                prizesConfigsByID.Add(conf.PrizeSetID, conf);
            }
            catch (System.Exception)
            {
            }

        }
    }

    public int GetGoldenShotDiscCount()
    {
        // Throws NullReferenceException if called before OnConfigFileProcessed.
        return discsConfigsByID.Values.Count;
    }

    public LuckyShotDiscConfig GetGoldenShotDiscConfig(int discID)
    {
        if (discsConfigsByID.ContainsKey(discID))
        {
            return discsConfigsByID[discID];
        }

        return null;
    }

    /// <summary>
    /// Returns null for unknown IDs, including prize sets that were dropped during parsing.
    /// </summary>
    public LuckyShotPrizeConfig GetGoldenShotPrizesConfig(int id)
    {
        if (prizesConfigsByID.ContainsKey(id))
        {
            return prizesConfigsByID[id];
        }

        return null;
    }
}
