/// <summary>
/// A product: what a purchase gives and what it costs
/// </summary>
public class ProductData
{
    public string ID;
    public int ProductId;
    public int Amount;
    public int PurchasePrice;
    public string PurchaseCurrency;
    public string PurchaseImage;
    public string ShopSection;
    public int FreePercentage;
}
