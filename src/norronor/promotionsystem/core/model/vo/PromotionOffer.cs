namespace norronor.promotionsystem.core.model.vo
{
    public class PromotionOffer
    {
    }
}
