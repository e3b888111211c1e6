/*
 * Reads display and blocking flags for each promotion from the promoExtraData sheet and passes
 * them to the PromoExtraData of GolfPromotions.
 */
using System.Collections.Generic;

public class PromoExtraDataHandler : ConfigHandler
{
    public PromoExtraDataHandler()
    {

    }

    public override void OnConfigFileProcessed()
    {
        Dictionary<string, PromoExtraData.Info> promotionsInfo = new Dictionary<string, PromoExtraData.Info>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("promoExtraData", false);
        foreach (var row in rows)
        {
            string id = row.GetString("promoId");
            bool hasBubble = row.GetBool("hasBubble");
            bool blocksTierPromo = row.GetBool("blocksTierPromo");
            bool isTimeframePromo = row.GetBool("isTimeframePromo");
            bool isPomPromo = row.GetBool("isPomPromo");

            // Rows without a promoId are skipped; a repeated id makes Add throw.
            if (!string.IsNullOrEmpty(id))
            {
                promotionsInfo.Add(id, new PromoExtraData.Info(hasBubble, blocksTierPromo, isTimeframePromo, isPomPromo));
            }
        }

        // With no GolfPromotions instance or no valid rows, Setup is not called, so any earlier
        // extra data stays in place.
        if (GolfPromotions.Instance != null && promotionsInfo.Count > 0)
        {
            GolfPromotions.Instance.PromoExtraData.Setup(promotionsInfo);
        }
    }

}
