using System.Collections.Generic;
using UnityEngine;
using CyveNix;

/// <summary>
/// Creates the graphics of an active promo from its bundle (a prefab) and destroys them when the promo ends.
/// </summary>
public class GolfPromoBundlesInstantiation : PromoBundlesInstantiation
{
    private Dictionary<string, GameObject> instances = new Dictionary<string, GameObject>();

    public void Reset()
    {
        foreach (GameObject instance in instances.Values)
        {
            Object.Destroy(instance);
        }
        instances.Clear();
    }

    public void OnPromoActivated(string promoSystemId, string promoId, string bundleId, object bundleData)
    {
        GameObject prefab = bundleData as GameObject;
        if (prefab == null || instances.ContainsKey(promoSystemId + promoId))
        {
            return;
        }
        GameObject instance = Object.Instantiate(prefab);
        instance.name = promoId;
        instances.Add(promoSystemId + promoId, instance);
    }

    public void OnPromoDeactivated(string promoSystemId, string promoId)
    {
        GameObject instance;
        if (instances.TryGetValue(promoSystemId + promoId, out instance))
        {
            Object.Destroy(instance);
            instances.Remove(promoSystemId + promoId);
        }
    }
}
