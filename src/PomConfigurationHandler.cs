/*
 * Builds the promotion table from two sheets and hands it to GolfPom: pomRewards defines each
 * promo, then pomProductsList attaches the products counted toward it. The reward sheet must be
 * read first, since product rows can only join a promo that already exists.
 */
using System.Collections.Generic;

public class PomConfigurationHandler : ConfigHandler
{
    public PomConfigurationHandler()
    {

    }

    public override void OnConfigFileProcessed()
    {
        Dictionary<string, GolfPom.Promo> promotionsConfig = new Dictionary<string, GolfPom.Promo>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("pomRewards", false);
        foreach (var row in rows)
        {
            string id = row.GetString("promoId");
            int rewardProductId = row.GetInt("rewardProductId", 0);
            int bagLimit = row.GetInt("promoBagCardsCount", 0);
            string bagCategory = row.GetString("promoBagCategory");
            string promoRewardTable = row.GetString("promoRewardTable");
            string promoRewardPage = row.GetString("promoRewardPage");
            GolfPom.Promo promo = new GolfPom.Promo(id, rewardProductId, bagCategory, bagLimit, promoRewardPage, promoRewardTable);
            // A repeated promoId replaces the earlier promo, so the last row wins; no items are
            // lost because none are added until the second pass.
            if (promotionsConfig.ContainsKey(id))
            {
                promotionsConfig[id] = promo;
            }
            else
            {
                promotionsConfig.Add(id, promo);
            }
        }

        List<ConfigurationRow> rows2 = ConfigurationParser.GetList("pomProductsList", false);
        foreach (var row in rows2)
        {
            string promoId = row.GetString("promoId");
            int productId = row.GetInt("productId", 0);
            int productQuantity = row.GetInt("productNeededQuantity", 0);
            int valueMultiplier = row.GetInt("valueMultiplier", 0);
            // Product rows naming an unknown promoId are dropped silently.
            if (promotionsConfig.ContainsKey(promoId))
            {
                promotionsConfig[promoId].AddItem(productId, productQuantity, valueMultiplier);
            }
        }

        // Setup receives the whole table, including promos that got no items.
        GolfPom.Instance.Setup(promotionsConfig);
    }
}
