using UnityEngine;

/// <summary>
/// Base of the shop's item tiles: the product a tile sells (none for the free tiles).
/// </summary>
public class UIShopPurchaseItem : MonoBehaviour
{
    protected ProductData product;

    public virtual void Setup(ProductData purchase)
    {
        product = purchase;
    }
}
