// One row of the gifts inbox: a gift, a friend's request for one, or a suggested request.
public class GiftData
{
    public GiftData(golf.gift gift)
    {
        GiftId = gift.gift_id;
        SenderId = gift.sender_id;
        SenderName = gift.sender_name;
        Type = gift.type;
    }

    public string GiftId { get; private set; }
    public string SenderId { get; private set; }
    public string SenderName { get; private set; }
    public golf.gift.gift_type Type { get; private set; }
}
