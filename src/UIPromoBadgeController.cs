using UnityEngine;

/// <summary>
/// Controls a promo badge; BadgeType tells where the badge is placed (McPromoBtnInterface.SetBadgeType).
/// </summary>
public class UIPromoBadgeController : MonoBehaviour
{
    public enum BadgeType
    {
        MainPage,
        Shop
    }
}
