// What a price is paid in.
public class CostData
{
    public enum CurrencyTypes
    {
        SoftCurrency,
        HardCurrency
    }
}
