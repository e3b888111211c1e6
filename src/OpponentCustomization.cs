using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An opponent's look: one customization handler per slot, equipped with a random set of the items
/// available for it (as bots are dressed).
/// </summary>
public class OpponentCustomization : MonoBehaviour
{
    private readonly Dictionary<int, CharacterCustomizationHandler> handlers = new Dictionary<int, CharacterCustomizationHandler>();

    public CharacterCustomizationHandler GetCustomizationHandlerForSlot(int slot)
    {
        CharacterCustomizationHandler handler;
        if (handlers.TryGetValue(slot, out handler) && handler != null)
        {
            return handler;
        }
        handler = PlayerCustomizationDataManager.NewHandler(transform, "OpponentSlot" + slot, slot);
        handler.RandomEquip();
        handlers[slot] = handler;
        return handler;
    }
}
