// The gift flows a listener of GolfGifts is told about.
public class GiftsManager
{
    public enum Flow
    {
        SendGifts,
        RequestGifts,
        CollectGift
    }
}
