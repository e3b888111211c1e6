/*
 * Flat set of display values for one daily offer in the shop UI, with a copy routine into another
 * instance.
 */
namespace DailyDeals
{
    public class UIDailyOfferData
    {
        public string ID;
        public string PurchaseType;
        public string ShopSection;
        public int PurchasePrice;
        public int PreviousPrice;
        public string PurchaseCurrency;
        public int ProductId;
        public string ProductType;
        public int Amount;
        public int PreviousAmount;
        public int FreePercentage;
        public string PurchaseImage;
        public string PromotionType;
        public string PurchaseUIParticles;

        /// <summary>
        /// When clone is null, a new instance is created and handed back through ref; otherwise the
        /// given object is overwritten in place, so every holder of it sees the new values.
        /// </summary>
        public void Clone(ref UIDailyOfferData clone)
        {
            if (clone == null)
                clone = new UIDailyOfferData();

            clone.Amount = this.Amount;
            clone.PurchaseCurrency = this.PurchaseCurrency;
            clone.ID = this.ID;
            clone.PurchasePrice = this.PurchasePrice;
            clone.ProductId = this.ProductId;
            clone.ProductType = this.ProductType;
            clone.PurchaseType = this.PurchaseType;
            clone.PromotionType = this.PromotionType;
            clone.ShopSection = this.ShopSection;
            clone.PreviousPrice = this.PreviousPrice;
            clone.PreviousAmount = this.PreviousAmount;
            clone.FreePercentage = this.FreePercentage;

        }
    }
}
