using System.Collections.Generic;
using golf;

/// <summary>
/// Reads the player's collection from the session: club levels (product = club id) and cards
/// (product = the club's quantity id), ball-power counts, and the equipped ball items and clubs.
/// </summary>
public class CustomizationDataHolder : Manager<CustomizationDataHolder>
{
    public void ReadPlayerDataFromServer(session_state data)
    {
        Dictionary<int, int> quantities = new Dictionary<int, int>();
        foreach (product p in data.user_products)
        {
            quantities[p.id] = p.quantity;
        }

        ClubsManager clubs = Manager<ClubsManager>.Get();
        foreach (Club club in clubs.GetClubList())
        {
            int level;
            int cards;
            quantities.TryGetValue(club.ID, out level);
            quantities.TryGetValue(club.Config.QuantityId, out cards);
            if (level > 0 || cards > 0)
            {
                clubs.UpdateClubQuantity(club.ID, level, cards);
            }
        }

        BallPowerManager powers = Manager<BallPowerManager>.Get();
        foreach (KeyValuePair<int, int> pair in quantities)
        {
            if (ProductIdsMapper.ProductIsBallPower(pair.Key) && powers.GetBallPower(pair.Key) != null)
            {
                powers.UpdateBallPowerQuantity(pair.Key, pair.Value);
            }
        }

        PlayerCustomizationDataManager customization = Manager<PlayerCustomizationDataManager>.Get();
        customization.SetEquippedItems(PlayerCustomizationDataManager.CustomizationCategory.BALL,
            data.equipped_items != null ? data.equipped_items.ball_items : new List<int>());

        List<int> equippedClubs = new List<int>();
        if (data.equipped_items != null)
        {
            equippedClubs.AddRange(data.equipped_items.clubs);
        }
        // Nothing equipped yet: the first owned club of each terrain.
        bool noneEquipped = equippedClubs.Count == 0;
        List<TerrainType> terrains = new List<TerrainType>();
        foreach (Club club in clubs.GetClubList())
        {
            if (noneEquipped && club.IsOwned() && !terrains.Contains(club.Terrain))
            {
                terrains.Add(club.Terrain);
                equippedClubs.Add(club.ID);
            }
        }
        clubs.EquipClubs(equippedClubs);
    }
}
