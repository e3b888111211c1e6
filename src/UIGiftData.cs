/// <summary>
/// Pairs gift data with a GiftType that tells how the interface handles it.
/// </summary>
public class UIGiftData {

	public GiftData giftData;
	public GiftType giftType;


	public enum GiftType {
		FREE,
		GIFT_TO_ACCEPT,
		GIFT_TO_ACCEPT_AND_RETURN,
		GIFT_TO_SEND
	}
}
