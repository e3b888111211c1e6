/// <summary>
/// Timed bag configuration
/// </summary>
public class TimedBoxConfig
{
    public int ID;
    public int ItemNumber;
    public int TierId;
    public int TimeMax;
    public string OpenPriceType;
    public int OpenPricePerTime;
    public int TimePerPrice;
    public string coinsPrizeDesc;
    public string cardsPrizeDesc;
    public string cashPrizeDesc;
    public bool canGetPremium;
    public bool canGetVip;

    public BoxCategory Category { get; private set; }

    public void SetCategory(BoxCategory category)
    {
        Category = category;
    }

    /// <summary>
    /// Price to open the bag right away, before its timer started
    /// </summary>
    public int MaxPriceToOpen()
    {
        if (TimePerPrice <= 0)
        {
            return OpenPricePerTime;
        }
        return ((TimeMax + TimePerPrice - 1) / TimePerPrice) * OpenPricePerTime;
    }
}
