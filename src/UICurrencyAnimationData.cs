/// <summary>
/// One currency fly from a prize to the header: shared by the flying objects and the header, which counts arrivals on it.
/// </summary>
public class UICurrencyAnimationData
{
    public int AnimationID;
    public UICurrency.CurrencyTypes AnimCurrencyType;
    public int CurrencyObjectsNumber;
    public ulong TotalBeforeAdding;
    public ulong AmountToAdd;
    public ulong PartialToAdd;
    public ulong TotalAdded;
    public bool closed;
}
