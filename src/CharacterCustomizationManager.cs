using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All customization items and their kinds, built from the configuration (ball skins, trails,
/// hole effects and clubs, one kind per terrain), and the customization handlers that equip them.
/// </summary>
public class CharacterCustomizationManager : Manager<CharacterCustomizationManager>
{
    private readonly Dictionary<int, CustomizationItemData> items = new Dictionary<int, CustomizationItemData>();
    private readonly Dictionary<int, CustomizationItemType> types = new Dictionary<int, CustomizationItemType>();
    private readonly List<CharacterCustomizationHandler> handlers = new List<CharacterCustomizationHandler>();
    private CustomizationDataHandler builtFrom;
    // A model is an asset: the same one stays when the items are built again from a newer configuration.
    private readonly Dictionary<string, CharacterCustomizationModelSO> models = new Dictionary<string, CharacterCustomizationModelSO>();

    public void Subscribe(CharacterCustomizationHandler handler)
    {
        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    public void Unsubscribe(CharacterCustomizationHandler handler)
    {
        handlers.Remove(handler);
    }

    // Items are built from the configuration read last (again when a newer one was read).
    void EnsureItems()
    {
        if (ConfigurationManager.Instance == null || ConfigurationManager.Instance.CustomizationConfigs == null)
        {
            return;
        }
        if (builtFrom == ConfigurationManager.Instance.CustomizationConfigs)
        {
            return;
        }
        builtFrom = ConfigurationManager.Instance.CustomizationConfigs;
        items.Clear();
        types.Clear();

        Dictionary<string, CustomizationItemData.ItemGroup> groups = new Dictionary<string, CustomizationItemData.ItemGroup>();
        foreach (CustomizationItemConfig config in builtFrom.GetItems().Values)
        {
            CharacterCustomizationModelSO model;
            if (!models.TryGetValue(config.Tag, out model))
            {
                model = ScriptableObject.CreateInstance<CharacterCustomizationModelSO>();
                models.Add(config.Tag, model);
            }
            model.name = config.Tag;
            model.GOName = config.Tag;
            model.EquipIcon = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(config.Tag);

            int typeId;
            CharacterFilterFlag character = CharacterFilterFlag.Ball;
            bool isClub = ProductIdsMapper.ProductIsClub(config.ID);
            TerrainType terrain = TerrainType.Grass;
            if (isClub && !Enum.TryParse(config.Type, out terrain))
            {
                Debug.LogWarning("Customization item " + config.ID + " is a club without a terrain type; left out");
                continue;
            }
            if (isClub)
            {
                // A club's type is its terrain: one club equipped per terrain.
                typeId = CustomizationItemType.clubTypeIdOffset + (int)terrain;
                character = CharacterFilterFlag.Club;
                model.UIGroup = CharacterCustomizationModelSO.EquipmentUIGroups.clubs;
            }
            else if (config.Type == "trail")
            {
                typeId = CustomizationItemType.trail;
                model.UIGroup = CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail;
                model.IsTrailRenderer = true;
            }
            else if (config.Type == "da_effect" || config.Type == "holeEffect")
            {
                typeId = CustomizationItemType.da_effect;
                model.UIGroup = CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect;
            }
            else
            {
                typeId = CustomizationItemType.ball;
                model.UIGroup = CharacterCustomizationModelSO.EquipmentUIGroups.skins;
            }

            CustomizationItemType type;
            if (!types.TryGetValue(typeId, out type))
            {
                type = new CustomizationItemType { ID = typeId, Name = isClub ? config.Type : model.UIGroup.ToString() };
                types.Add(typeId, type);
            }

            string groupTag = model.UIGroup.ToString();
            CustomizationItemData.ItemGroup group;
            if (!groups.TryGetValue(groupTag, out group))
            {
                group = new CustomizationItemData.ItemGroup { GroupTag = groupTag };
                groups.Add(groupTag, group);
            }

            CustomizationItemData item = new CustomizationItemData
            {
                ID = config.ID,
                Tag = config.Tag,
                Rarity = config.Rarity,
                Type = type,
                Group = group,
                AvailableForCharacters = character,
                Model = model
            };
            if (typeId == CustomizationItemType.da_effect)
            {
                item.OtherModel = ScriptableObject.CreateInstance<CustomizationOtherModelSO>();
                item.OtherModel.name = config.Tag;
                item.OtherModel.EquipIcon = model.EquipIcon;
                item.OtherModel.apparence = config.Tag;
                item.OtherModel.duration = config.Duration;
            }
            if (config.IsDefault && group.DefaultItem == null)
            {
                group.DefaultItem = item;
            }
            if (config.IsDefault && type.UnequipFallback == null)
            {
                type.UnequipFallback = item;
            }
            type.ItemsWithThisType.Add(item);
            items.Add(item.ID, item);
        }
    }

    public Dictionary<int, CustomizationItemData> GetAllItems()
    {
        EnsureItems();
        return items;
    }

    public List<int> GetCustomizationItemIds()
    {
        EnsureItems();
        return new List<int>(items.Keys);
    }

    public CustomizationItemData GetCustomizationItem(int id)
    {
        EnsureItems();
        CustomizationItemData item;
        return items.TryGetValue(id, out item) ? item : null;
    }

    public CustomizationItemData GetCustomizationItem(string modelName)
    {
        EnsureItems();
        foreach (CustomizationItemData item in items.Values)
        {
            if (item.Model != null && item.Model.name == modelName)
            {
                return item;
            }
        }
        return null;
    }

    public CustomizationItemType GetCustomizationItemType(int id)
    {
        EnsureItems();
        CustomizationItemType type;
        return types.TryGetValue(id, out type) ? type : null;
    }

    public CustomizationItemType GetCustomizationItemType(string name)
    {
        EnsureItems();
        foreach (CustomizationItemType type in types.Values)
        {
            if (type.Name == name)
            {
                return type;
            }
        }
        return null;
    }

    public List<int> GetCustomizationItemTypeIds()
    {
        EnsureItems();
        return new List<int>(types.Keys);
    }

    // The items of one UI group for a customizable object; onlyOwned keeps those the player has,
    // onlyRare drops the common ones, includeDefaults keeps the default (free) items.
    public List<CustomizationItemData> GetFilteredItems(CharacterFilterFlag character, CharacterCustomizationModelSO.EquipmentUIGroups group, bool onlyOwned, bool onlyRare = false, bool includeDefaults = true)
    {
        EnsureItems();
        List<CustomizationItemData> result = new List<CustomizationItemData>();
        foreach (CustomizationItemData item in items.Values)
        {
            if ((item.AvailableForCharacters & character) == 0 || item.Model == null || item.Model.UIGroup != group)
            {
                continue;
            }
            if (onlyOwned && !PlayerData.Instance.UserProducts.IsProductOwned(item.ID))
            {
                continue;
            }
            if (onlyRare && item.Rarity == CustomizationItemRarity.common)
            {
                continue;
            }
            if (!includeDefaults && item.Group != null && item.Group.DefaultItem == item && !onlyOwned)
            {
                continue;
            }
            result.Add(item);
        }
        return result;
    }

    // One random item of each kind available for the object (bots' looks).
    public List<int> GenerateRandomEquipmentSet(CharacterFilterFlag character, int botLevel = 0)
    {
        EnsureItems();
        List<int> result = new List<int>();
        foreach (CustomizationItemType type in types.Values)
        {
            List<CustomizationItemData> candidates = type.ItemsWithThisType.FindAll(i => (i.AvailableForCharacters & character) != 0 && (botLevel <= 0 || (int)i.Rarity <= botLevel));
            if (candidates.Count > 0)
            {
                result.Add(candidates[UnityEngine.Random.Range(0, candidates.Count)].ID);
            }
        }
        return result;
    }

    public void SendItemUpgradeAchievementEvent(PlayerCustomizationDataManager.CustomizationCategory category, int itemId, int level, CustomizationItemRarity rarity, int upgradesCountOfRarity)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("itemUpgrade", 1);
        data.Add("itemCategory", (int)category);
        data.Add("itemId", itemId);
        data.Add("itemLevel", level);
        data.Add("itemRarity", (int)rarity);
        data.Add("upgradesOfRarity", upgradesCountOfRarity);
        AchievementsManager.Instance.AchievementEvent<item_upgrade>(data);
    }
}
