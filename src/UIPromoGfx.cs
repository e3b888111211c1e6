using UnityEngine;

/// <summary>
/// Root component of a promo's graphics bundle, handed to the promo badges (McPromoBadgeShopInterface.SetPromoGfx).
/// </summary>
public class UIPromoGfx : MonoBehaviour
{
}
