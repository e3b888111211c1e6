using System.Collections.Generic;

/// <summary>
/// What the game configuration adds to each promo (promoExtraData sheet).
/// </summary>
public class PromoExtraData
{
    public class Info
    {
        public bool HasBubble { get; private set; }
        public bool BlocksTierPromo { get; private set; }
        public bool IsTimeframePromo { get; private set; }
        public bool IsPomPromo { get; private set; }

        public Info(bool hasBubble, bool blocksTierPromo, bool isTimeframePromo, bool isPomPromo)
        {
            HasBubble = hasBubble;
            BlocksTierPromo = blocksTierPromo;
            IsTimeframePromo = isTimeframePromo;
            IsPomPromo = isPomPromo;
        }
    }

    private Dictionary<string, Info> infoByPromoId = new Dictionary<string, Info>();

    public void Setup(Dictionary<string, Info> promotionsInfo)
    {
        infoByPromoId = new Dictionary<string, Info>(promotionsInfo);
    }

    public bool IsPomPromo(string promoId)
    {
        Info info;
        return infoByPromoId.TryGetValue(promoId, out info) && info.IsPomPromo;
    }
}
