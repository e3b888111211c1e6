using UnityEngine;

/// <summary>
/// Daily-deal item card for a club: shows the club tile of the offered club.
/// </summary>
public class UIDailyDealsClubItem : UIDailyDealsItem
{
    [SerializeField]
    private UIClubItem clubItem;

    public override void OnSetup(DailyDeals.OfferItemData itemData)
    {
        base.OnSetup(itemData);
        Club club = Manager<ClubsManager>.Instance.GetClub(itemData.productId);
        if (club == null)
        {
            club = Manager<ClubsManager>.Instance.GetClubByQuantityId(itemData.productId);
        }
        clubItem.SetupForDeal(club, false, true);
    }

    public UIClubItem GetClubItem()
    {
        return clubItem;
    }
}
