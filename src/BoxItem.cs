/*
 * Represents one reward-box entry: a product id and quantity, typed by asking ProductIdsMapper in
 * a fixed order. A positive duplicate id also builds a linked duplicate entry whose swapItem
 * points back here.
 */
using UnityEngine;

public class BoxItem
{
    public enum BoxItemType
    {
        none,
        softCurr,
        hardCurr,
        customization,
        ballPower,
        clubQuantity,
    }

    public int id;
    public int quantity;
    public BoxItemType type;
    public bool IsNew = false;
    public bool IsDuplicate = false;
    public BoxItem duplicateItem = null;
    public BoxItem swapItem = null;
    public BoxItem(int id, int quantity, int duplicateId = -1)
    {
        this.id = id;
        this.quantity = quantity;
        // A duplicateId of 0 or the default -1 creates no duplicate. The nested constructor passes
        // no duplicate id, so the chain stops after one level.
        if (duplicateId > 0)
        {
            duplicateItem = new BoxItem(duplicateId, 1);
            duplicateItem.IsDuplicate = true;
            duplicateItem.swapItem = this;
        }
        SetTypeById();
        Trace();
    }

    private void SetTypeById()
    {
        // The first matching check wins, so the order matters: an id the mapper reports as both
        // customization and currency becomes customization. If nothing matches, the type stays
        // none.
        type = BoxItemType.none;
        if (ProductIdsMapper.ProductIsCustomizationItem(id))
        {
            type = BoxItemType.customization;
        }
        else if (ProductIdsMapper.ProductIsSoftCurrency(id))
        {
            type = BoxItemType.softCurr;
        }
        else if (ProductIdsMapper.ProductIsHardCurrency(id))
        {
            type = BoxItemType.hardCurr;
        }
        else if (ProductIdsMapper.ProductIsClubQuantity(id))
        {
            type = BoxItemType.clubQuantity;
        }
        else if (ProductIdsMapper.ProductIsBallPower(id))
        {
            type = BoxItemType.ballPower;
        }
    }

    public void Trace()
    {

    }
}
