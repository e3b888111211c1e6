/*
 * Contract for a shop promo badge view. It is configured with prices for a product id, language
 * texts, a timer set from the remaining time, graphics and button and idle callbacks, and is then
 * driven through enter, exit and idle animations.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public interface McPromoBadgeShopInterface
{
    void SetupPrices(string productId);
    void SetupIdleEnterAnimationEvent(Action action);
    void SetButtonUnlockedState(bool value);
    void SetupLanguageContents();
    void SetupTimer(double remainingTime);
    void SetupButtonAction(Action action);
    void SetPromoGfx(UIPromoGfx promoGfx);
    void SetupCustomGfx();
    bool IsInIdleState { get; }
    float ExitAnimationDuration { get; }
    void ForceIdleState();
    void TriggerEnterAnimation(bool advanceForward);
    void TriggerExitAnimation(bool advanceForward);
}
