/*
 * Contract for a promo button. It stores a promo system id and an offer id, a string-taking click
 * callback, a click sound, a badge type and a transform for its sibling index, then supports
 * Setup, enabling, an active check and bundle unload.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public interface McPromoBtnInterface
{
	void SetPromoSystemId(string promoSystemId);
	string GetPromoSystemId();
	void SetOfferId(string offerId);
	string GetOfferId();
	void SetClickCallback(Action<string> clickCallback);
	void SetClickSoundName(string clickSndName);
	void SetBadgeType(UIPromoBadgeController.BadgeType badgeType);
	void SetTransformForSiblingIndex(Transform transformForSiblingIndex);
	void Setup();
	void SetEnabled(bool value);
	bool IsActive();
	void OnUnloadBundle();
}
