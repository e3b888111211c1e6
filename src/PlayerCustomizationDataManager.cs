using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's own customization: one customization handler per customizable slot (1: the ball
/// with its skin, trail and hole effect; 2: the club bag, one club per terrain), equip requests
/// and the equipped set sent to the server.
/// </summary>
public class PlayerCustomizationDataManager : Manager<PlayerCustomizationDataManager>
{
    public enum CustomizationCategory
    {
        BALL = 1,
        CLUB = 2
    }

    private readonly Dictionary<int, CharacterCustomizationHandler> handlers = new Dictionary<int, CharacterCustomizationHandler>();

    public CharacterCustomizationHandler GetCustomizationHandlerForSlot(int slot)
    {
        CharacterCustomizationHandler handler;
        if (handlers.TryGetValue(slot, out handler) && handler != null)
        {
            return handler;
        }
        handler = NewHandler(transform, "CustomizationSlot" + slot, slot);
        handlers[slot] = handler;
        return handler;
    }

    /// <summary>A customization handler for a slot (the club bag or the ball), initialized on an object of its own.</summary>
    public static CharacterCustomizationHandler NewHandler(Transform parent, string name, int slot)
    {
        GameObject holder = new GameObject(name);
        holder.transform.SetParent(parent, false);
        CharacterCustomizationHandler handler = holder.AddComponent<CharacterCustomizationHandler>();
        handler.ThisCharacter = slot == (int)CustomizationCategory.CLUB ? CharacterFilterFlag.Club : CharacterFilterFlag.Ball;
        handler.Initialize();
        return handler;
    }

    public bool Equip(int slot, int itemId)
    {
        return GetCustomizationHandlerForSlot(slot).Equip(itemId);
    }

    public bool Equip(CustomizationCategory category, int itemId)
    {
        return Equip((int)category, itemId);
    }

    public bool IsEquipped(int slot, int itemId)
    {
        return GetCustomizationHandlerForSlot(slot).IsEquipped(itemId);
    }

    public bool IsEquipped(CustomizationCategory category, int itemId)
    {
        return IsEquipped((int)category, itemId);
    }

    public void SetEquippedItems(CustomizationCategory category, List<int> itemIds)
    {
        GetCustomizationHandlerForSlot((int)category).SetEquippedItems(itemIds);
    }

    public void SynchServer()
    {
        OnUpdateEquippedItems.Send(
            new List<int>(GetCustomizationHandlerForSlot((int)CustomizationCategory.BALL).GetEquippedItems()),
            new List<int>(GetCustomizationHandlerForSlot((int)CustomizationCategory.CLUB).GetEquippedItems()));
    }
}
