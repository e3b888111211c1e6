namespace norronor.promotionsystem.core.interfaces
{
    public enum PromotionActionDelegateReturnType
    {
        Failure, Delayed, Success
    }
}
