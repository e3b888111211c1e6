using System.Collections.Generic;

public static class GolfPlayerHelper
{
    /// <summary>
    /// The player's look and clubs, as the server passes them to the other players of a match.
    /// </summary>
    public static golf.customization_info BuildPlayerCustomization()
    {
        golf.customization_info customization = new golf.customization_info();
        List<int> ballItems = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItems();
        customization.ball_items.AddRange(ballItems);
        customization.clubs.AddRange(Manager<ClubsManager>.Instance.getEquippedClubs());
        return customization;
    }
}
