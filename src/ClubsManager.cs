/*
 * Keeps the player's club catalogue, ownership data, equipped club per terrain and the stat levels
 * of the club in use. initialize builds every lookup table from the configuration and must run
 * before any other member touches them. Server quantity updates and upgrade results then change
 * Club objects in place and raise OnClubDataUpdate. Equipping records the club that was replaced
 * on each terrain so UnequipClub can restore it, applies the Grass club's stats to the player, and
 * pushes the change through PlayerCustomizationDataManager. Lookups for unknown ids fall back to
 * configured ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ClubsManager : Manager<ClubsManager>, AssetBundleDownloadsManager.IListener
{

    public bool WaitingUpdateData;

    public Dictionary<CustomizationItemRarity, float> ClubsBonusesValues = new Dictionary<CustomizationItemRarity, float>();

    /// <summary>
    /// Every club config from the configuration, including clubs hidden for this client version;
    /// the reference is the configuration's own dictionary.
    /// </summary>
    private Dictionary<int, ClubConfig> clubsJsonsDictionary;
    /// <summary>
    /// Subset of configs whose MinClientVersion the running client meets; it backs GetClubsIds and
    /// GetUsableClubConfig.
    /// </summary>
    private Dictionary<int, ClubConfig> usableClubsJsonsDictionary;
    /// <summary>
    /// The same Club objects as clubsDictionary, keyed by the config's QuantityId instead of its
    /// id.
    /// </summary>
    private Dictionary<int, Club> clubsByQuantityIdDictionary;
    private Dictionary<int, Club> clubsDictionary;

    public Dictionary<TerrainType, Club> EquippedClubListByTerrainType;
    /// <summary>
    /// Unlock level per terrain, taken from the first usable club of that terrain met in
    /// enumeration order.
    /// </summary>
    public Dictionary<TerrainType, int> TierLevelLock;

    public int AccuracyLevel { get; private set; }
    public int PowerLevel { get; private set; }
    public int GuidelineLevel { get; private set; }

    private int kFallbackCommonID = 500;
    private int kFallbackPremiumID = 500;
    private int kFallbackVipID = 500;
    private int kFallbackLegendID = 500;

    private bool ShouldUpdateContent;
    public Action<Club> OnClubDataUpdate;

    /// <summary>
    /// Per terrain, the id that was equipped before the latest equip; UnequipClub restores it.
    /// </summary>
    private Dictionary<TerrainType, int> PreviousEquippedClubListByTerrainType;

    /// <summary>
    /// Holds one id per terrain that has an equipped club, in dictionary enumeration order.
    /// </summary>
    public List<int> getEquippedClubs()
    {
        List<int> result = new List<int>();
        foreach (Club c in EquippedClubListByTerrainType.Values.ToList()){
            result.Add(c.ID);
        }
        return result;
    }

    /// <summary>
    /// Every id is equipped locally and in customization data first; stats and the server sync then
    /// run once for the whole batch.
    /// </summary>
    public void EquipClubs(List<int> clubsIds)
    {
        foreach(int cId in clubsIds)
        {
            EquipClubInternal(cId);
            PlayerCustomizationDataManager.Get().Equip(PlayerCustomizationDataManager.CustomizationCategory.CLUB, cId);
        }

        UtilizeClub(TerrainType.Grass);
        PlayerCustomizationDataManager.Get().SynchServer();
    }

    /// <summary>
    /// Ids missing from the configuration are ignored. On the first equip for a terrain the club
    /// records itself as previous. Example: equip 600 on empty Sand gives previous 600 and equipped
    /// 600; equipping 601 then gives previous 600 and equipped 601, so unequipping 601 re-equips
    /// 600.
    /// </summary>
    private void EquipClubInternal(int ClubId)
    {
        if (!ConfigurationManager.Instance.ClubConfigs.ClubConfigsById.ContainsKey(ClubId))
        {
            return;
        }

        Club clubData = GetClub(ClubId);

        if (!PreviousEquippedClubListByTerrainType.ContainsKey(clubData.Terrain))
        {
            if (!EquippedClubListByTerrainType.ContainsKey(clubData.Terrain))
            {
                PreviousEquippedClubListByTerrainType.Add(clubData.Terrain, clubData.ID);
            }
            else
            {
                PreviousEquippedClubListByTerrainType[clubData.Terrain] = EquippedClubListByTerrainType[clubData.Terrain].ID;
            }
        }
        else
        {
            PreviousEquippedClubListByTerrainType[clubData.Terrain] = EquippedClubListByTerrainType[clubData.Terrain].ID;
        }

        if (!EquippedClubListByTerrainType.ContainsKey(clubData.Terrain))
        {
            EquippedClubListByTerrainType.Add(clubData.Terrain, clubData);
        }
        else
        {
            EquippedClubListByTerrainType[clubData.Terrain] = clubData;
        }
    }

    public void EquipClub(int ClubId)
    {
        EquipClubInternal(ClubId);

        UtilizeClub(TerrainType.Grass);
        PlayerCustomizationDataManager.Get().Equip(PlayerCustomizationDataManager.CustomizationCategory.CLUB, ClubId);
        PlayerCustomizationDataManager.Get().SynchServer();
    }

    /// <summary>
    /// Precondition: an equip must already have recorded a previous id for this club's terrain, or
    /// the dictionary indexer throws.
    /// </summary>
    public void UnequipClub(int ClubId)
    {
        ClubConfig clubConfig = ConfigurationManager.Instance.ClubConfigs.ClubConfigsById[ClubId];
        EquipClub(PreviousEquippedClubListByTerrainType[clubConfig.Terrain]);
    }

    public bool IsEquipped(int ClubId)
    {
        return Manager<PlayerCustomizationDataManager>.Get().IsEquipped(PlayerCustomizationDataManager.CustomizationCategory.CLUB, ClubId);
    }

    /// <summary>
    /// With no club equipped, each named terrain has its own fallback id, and if that club is not
    /// usable the common fallback is returned.
    /// </summary>
    public Club GetEquippedClubForTerrainType(TerrainType terrType)
    {
        Club result = null;
        EquippedClubListByTerrainType.TryGetValue(terrType, out result);
        if (result == null)
        {
            int fallbackClubId = 500;
            if (terrType == TerrainType.Grass)
            {
                fallbackClubId = 500;
            }
            else if (terrType == TerrainType.Sand)
            {
                fallbackClubId = 600;
            }
            else if (terrType == TerrainType.Ice)
            {
                fallbackClubId = 700;
            }
            else if (terrType == TerrainType.Jungle)
            {
                fallbackClubId = 812;
            }

            if (clubsDictionary.ContainsKey(fallbackClubId))
            {
                return clubsDictionary[fallbackClubId];
            }
            return clubsDictionary[kFallbackCommonID];
        }

        return result;
    }

    public List<Club> GetallClubForTerrainType(TerrainType terrType)
    {
        List<Club> result = new List<Club>();

        foreach(var club in this.clubsDictionary.Values)
        {
            if (club.Config.Terrain == terrType)
            {
                result.Add(club);
            }
        }

        return result;
    }

    /// <summary>
    /// Does nothing when no club is equipped for the terrain, leaving the earlier stats in place.
    /// </summary>
    public void UtilizeClub(TerrainType type)
    {
        if(EquippedClubListByTerrainType.ContainsKey(type))
        {
            SetStats(EquippedClubListByTerrainType[type].ID);
        }
    }

    /// <summary>
    /// Levels are kept 1-based here, while the stat handler gets one less. Example: power level 3
    /// passes 2.
    /// </summary>
    public void SetStats(int id)
    {
        Club club = Manager<ClubsManager>.Instance.GetClub(id);
        int accuracy = club.GetAccuracyLevel();
        int power = club.GetPowerLevel();
        int guideline = club.GetGuidelineLevel();

        AccuracyLevel = accuracy;
        PowerLevel = power;
        GuidelineLevel = guideline;

        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Accuracy, accuracy - 1);
        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Power, power - 1);
        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Guideline, guideline - 1);
    }

    /// <summary>
    /// Expects accuracy, power and guideline in that order; an array shorter than three leaves all
    /// levels at 1, so the handler gets 0 for each.
    /// </summary>
    public void SetStatsForGoldenShot(int[] stats)
    {
        int accuracy = 1;
        int power = 1;
        int guideline = 1;

        if (stats.Length >= 3)
        {
            accuracy = stats[0];
            power = stats[1];
            guideline = stats[2];
        }

        AccuracyLevel = accuracy;
        PowerLevel = power;
        GuidelineLevel = guideline;

        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Accuracy, accuracy - 1);
        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Power, power - 1);
        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Guideline, guideline - 1);
    }

    public void initialize()
    {
        EquippedClubListByTerrainType = new Dictionary<TerrainType, Club>();
        PreviousEquippedClubListByTerrainType = new Dictionary<TerrainType, int>();
        clubsJsonsDictionary = new Dictionary<int, ClubConfig>();
        usableClubsJsonsDictionary = new Dictionary<int, ClubConfig>();
        clubsByQuantityIdDictionary = new Dictionary<int, Club>();
        clubsDictionary = new Dictionary<int, Club>();
        TierLevelLock = new Dictionary<TerrainType, int>();

        clubsJsonsDictionary = ConfigurationManager.Instance.ClubConfigs.ClubConfigsById;

        int clientVersionId = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);

        foreach (KeyValuePair<int, ClubConfig> item in clubsJsonsDictionary)
        {
            Club clubData = new Club(item.Value, 0, 0);

            // Clubs that need a newer client stay only in clubsJsonsDictionary, so GetClub and the
            // quantity lookups cannot return them.
            if (clientVersionId >= item.Value.MinClientVersion) 
            {
                clubsDictionary.Add(item.Key, clubData);
                clubsByQuantityIdDictionary.Add(item.Value.QuantityId, clubData);
                usableClubsJsonsDictionary.Add(item.Key, item.Value);

                if (!TierLevelLock.ContainsKey(clubData.Terrain))
                {
                    TierLevelLock.Add(clubData.Terrain, item.Value.LevelToUnlock);
                }
            }
            else 
            {
            }
        }
    }

    /// <summary>
    /// Stores the server's level and quantity, keeping the old quantity in PrevQuantity, then
    /// recomputes skills and notifies listeners; unknown ids return without notifying.
    /// </summary>
    public void UpdateClubQuantity(int ID, int level, int quantity)
    {
        Club ClubData;
        if (!clubsDictionary.TryGetValue(ID, out ClubData))
        {
            return;
        }

        if (ClubData != null)
        {
            ClubData.PrevQuantity = ClubData.Quantity;
             ClubData.Quantity = quantity;
            ClubData.Level = level;
            
        }

        ClubData.updateSkillValues();

        if (OnClubDataUpdate != null)
        {
            OnClubDataUpdate(ClubData);
        }
    }

    public void UpdateClubQuantityByQuantityId(int ID, int quantity)
    {
        Club ClubData = null;
        clubsByQuantityIdDictionary.TryGetValue(ID, out ClubData);

        if (ClubData != null)
        {
            // Owning a club implies at least level 1. Example: quantity 3 at level 0 becomes level
            // 1, while quantity 3 at level 2 keeps level 2.
            if ((quantity == 1) || ((quantity > 0) && (ClubData.Level == 0)))
            {
                ClubData.Level = 1;
            }

            ClubData.PrevQuantity = ClubData.Quantity;
            ClubData.Quantity = quantity;
        }
        else
        {
            string message = "[CLUB ] UpdateClubQuantity failed --> Club not found " + ID;
            return;
        }

        ClubData.updateSkillValues();

        if (OnClubDataUpdate != null)
        {
            OnClubDataUpdate(ClubData);
        }
    }


    public bool IsInitialized()
    {
        return (this.clubsJsonsDictionary != null && this.clubsJsonsDictionary.Count > 0);
    }



    /// <summary>
    /// Returns null before initialization; an unknown id yields the common fallback config, so
    /// callers always get a config once loaded.
    /// </summary>
    public ClubConfig GetClubConfig(int clubId)
    {
        if(!IsInitialized())
        {
            return null;
        }

        ClubConfig clubData = null;
        if (clubsJsonsDictionary.ContainsKey(clubId))
        {
            clubData = this.clubsJsonsDictionary[clubId];
        }
        else
        {
            clubData = this.clubsJsonsDictionary[kFallbackCommonID];
        }

        return clubData;
    }

    public ClubConfig GetUsableClubConfig(int clubId)
    {
        ClubConfig clubData = null;
        if (usableClubsJsonsDictionary.ContainsKey(clubId))
        {
            clubData = this.usableClubsJsonsDictionary[clubId];
        }
        else
        {
            // The rarity of the requested club picks the fallback, but all four fallback fields
            // hold the same id, so every rarity resolves to the same club.
            ClubConfig InvalidClubData = GetClubConfig(clubId);
            int fallbackId = getFallbackId(InvalidClubData.Rarity);
            clubData = this.usableClubsJsonsDictionary[fallbackId];
        }

        return clubData;
    }

    /// <summary>
    /// A club hidden for this client version resolves through its config's rarity to a usable
    /// fallback club.
    /// </summary>
    public Club GetClub(int clubId)
    {
        Club clubData = null;
        if (clubsDictionary != null && clubsDictionary.ContainsKey(clubId))
        {
            clubData = clubsDictionary[clubId];
        }
        else
        {
            ClubConfig clubConfig = GetClubConfig(clubId);
            int fallbackId = getFallbackId(clubConfig.Rarity);
            clubData = clubsDictionary[fallbackId];
        }

        return clubData;
    }

    public Club GetClubByQuantityId(int clubQuantityId)
    {
        Club clubData = null;
        if (clubsByQuantityIdDictionary.ContainsKey(clubQuantityId))
        {
            clubData = clubsByQuantityIdDictionary[clubQuantityId];
        }
        else
        {
            // Unknown quantity ids resolve to the entry with QuantityId 6000.
            clubData = clubsByQuantityIdDictionary[6000];
        }

        return clubData;
    }

    public int getFallbackId(CustomizationItemRarity category)
    {
        int result = kFallbackCommonID;
        if (category == CustomizationItemRarity.common)
        {
            result = kFallbackCommonID;
        }
        if (category == CustomizationItemRarity.premium)
        {
            result = kFallbackPremiumID;
        }
        if (category == CustomizationItemRarity.vip)
        {
            result = kFallbackVipID;
        }
        if (category == CustomizationItemRarity.legendary)
        {
            result = kFallbackLegendID;
        }

        return result;
    }

    public List<Club> GetClubsByCategory(CustomizationItemRarity cat)
    {
        List<Club> result = new List<Club>();


        foreach(var club in this.clubsDictionary.Values)
        {
            if (club.Config.Rarity == cat)
            {
                result.Add(club);
            }
        }
        return result;
    }
    public List<Club> GetClubList()
    {
        return new List<Club>(clubsDictionary.Values);
    }

    public List<Club> GetCollectedClubsOfCategory(CustomizationItemRarity cat)
    {
        List<Club> clubsOfCat = GetClubsByCategory(cat);

        List<Club> result = new List<Club>();


        for (int i = 0; i < clubsOfCat.Count; i++)
        {
            if (clubsOfCat[i].IsOwned())
            {
                result.Add(clubsOfCat[i]);
            }
        }
        return result;
    }

    public int GetCollectedClubsCount()
    {
        int ownedClubsCount = 0;

        List<Club> clubs = GetClubList();
        for (int i = 0; i < clubs.Count; i++)
        {
            if (clubs[i].IsOwned())
            {
                ownedClubsCount++;
            }
        }

        return ownedClubsCount;
    }

    /// <summary>
    /// Sums upgrades beyond the first level over owned clubs. Example: owned clubs at levels 1, 3
    /// and 4 give 0 + 2 + 3 = 5.
    /// </summary>
    public int GetClubsUpgradeCountByCategory(CustomizationItemRarity cat)
    {
        List<Club> clubsOfCat = GetClubsByCategory(cat);

        int result = 0;

        for (int i = 0; i < clubsOfCat.Count; i++)
        {
            if (clubsOfCat[i].Level > 1 && clubsOfCat[i].IsOwned())
            {
                result += clubsOfCat[i].Level - 1;
            }
        }
        return result;
    }

    public int GetPossibleClubsUpgradeCount()
    {
        int ownedClubsCount = 0;

        List<Club> clubs = GetClubList();
        for (int i = 0; i < clubs.Count; i++)
        {
            if (clubs[i].CanLevelUp())
            {
                ownedClubsCount++;
            }
        }

        return ownedClubsCount;
    }

    /// <summary>
    /// A club can add two to the count, once for being upgradeable and once for being marked new in
    /// the user's products.
    /// </summary>
    public int GetPossibleClubsUpgradeCountByTerrain(TerrainType terrain)
    {
        int result = 0;
        UserProducts userProducts = PlayerData.Instance.UserProducts;
        List<Club> clubs = GetClubList();
        for (int i = 0; i < clubs.Count; i++)
        {
            if (clubs[i].Config.Terrain == terrain)
            {
                if (clubs[i].CanLevelUp())
                {
                    result++;
                }

                if (userProducts.IsNewItem(clubs[i].ID))
                {
                    result++;
                }
            }
        }

        return result;
    }

    public List<int> GetClubsIds()
    {
        return new List<int>(usableClubsJsonsDictionary.Keys);
    }

    /*
     * UPGRADE CLUB
     */

    public void SendUpgradeItem(Club club)
    {
        GolfAnalytics.Instance.OnClubUpgradeRequested(club);
        OnUpgradeProduct.Request(club.Config.Id, 1);
        WaitingUpdateData = true;
    }

    public void OnUpgradeClubResult(int clubId)
    {
        // The currency is spent at the UpgradeCost read before Level is incremented; the
        // achievement count is taken after it, so it includes this upgrade.
        Club club = GetClub(clubId);
        if (club.CostType == CostData.CurrencyTypes.SoftCurrency)
        {
            PlayerData.Instance.CurrenciesData.SpendSoftCurrency(club.UpgradeCost);
        }
        else if (club.CostType == CostData.CurrencyTypes.HardCurrency)
        {
            PlayerData.Instance.CurrenciesData.SpendHardCurrency(club.UpgradeCost);
        }
        club.Level++;
        club.updateSkillValues();
        Manager<DealsManager>.Instance.RequestCardUpdate(club);

        int upgradesCountOfRarity = Manager<ClubsManager>.Instance.GetClubsUpgradeCountByCategory(club.Config.Rarity);
        Manager<CharacterCustomizationManager>.Instance.SendItemUpgradeAchievementEvent(PlayerCustomizationDataManager.CustomizationCategory.CLUB, club.Config.Id, club.getCurrentLevel(), club.Config.Rarity, upgradesCountOfRarity);

        if (OnClubDataUpdate != null)
        {
            OnClubDataUpdate(club);
        }

        WaitingUpdateData = false;
    }

    public void OnUpgradeProductError(int clubId)
    {
        WaitingUpdateData = false;
    }

    public void print()
    {
    }

    /// <summary>
    /// A terrain with no usable club gets int.MaxValue, so no player level can meet it.
    /// </summary>
    public int GetTierlevelLockForTType(TerrainType terrain)
    {
        if (TierLevelLock.ContainsKey(terrain))
        {
            return TierLevelLock[terrain];
        }

        return int.MaxValue;
    }

    /// <summary>
    /// A userLevel of 0 means the player's current level. Grass is always unlocked; other terrains
    /// unlock by level or, failing that, when at least two of their clubs report IsUnLocked.
    /// Example: Sand locked at 10 with the user at level 7 still unlocks if two Sand clubs are
    /// unlocked.
    /// </summary>
    public bool IsClubTypeUnlocked(TerrainType terrain, int userLevel = 0)
    {
        userLevel = (userLevel == 0) ? PlayerData.Instance.ActivityDetails.Level : userLevel;

        if (terrain == TerrainType.Grass)
        {
            return true;
        }

        if ((terrain == TerrainType.Sand) && (userLevel >= GetTierlevelLockForTType(TerrainType.Sand)))
        {
            return true;
        }

        if ((terrain == TerrainType.Ice) && (userLevel >= GetTierlevelLockForTType(TerrainType.Ice)))
        {
            return true;
        }

        if ((terrain == TerrainType.Jungle) && (userLevel >= GetTierlevelLockForTType(TerrainType.Jungle)))
        {
            return true;
        }

        List<Club> terrainClubs = GetallClubForTerrainType(terrain);

        int countOfUnlockedBalls = 0;
        for (int i = 0; i < terrainClubs.Count; i++)
        {
            if (terrainClubs[i].IsUnLocked())
            {
                countOfUnlockedBalls++;
            }

            if (countOfUnlockedBalls >= 2)
            {
                return true;
            }
        }

        return false;
    }

    public int GetPriority()
    {
        return 2;
    }

    public void OnRequestReceived()
    {

    }

    public void OnPackageDownloadStarted(string packageName)
    {

    }

    public void OnPackageDownloadEnded(string packageName, string error)
    {

    }

    public void OnPackageLoadFromCacheStarted(string packageName)
    {

    }

    public void OnPackageLoadFromCacheEnded(string packageName)
    {

    }

    public void OnPackageLoadInRAMStarted(string packageName)
    {

    }

    public void OnPackageLoadInRAMEnded(string packageName)
    {
    }

    public void OnCurrentRequestsCompleted(bool newContentDownloaded)
    {
        ShouldUpdateContent = true;
    }

    public void OnUpdateContentAllowed()
    {
        if (ShouldUpdateContent)
        {
        }
    }
}
