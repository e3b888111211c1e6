// ICardContent.cs

using UnityEngine;

/// <summary>
/// Setup receives the BoxItem and its UICard; the other members let the card drive refresh, clicks,
/// rotation, reveal checks, input, sizing and destruction.
/// </summary>
public interface ICardContent
{
	void Setup(BoxItem item, UICard uiCard);
	void Refresh();
	void OnClick();
	bool UseUiBtns();
	void OnStartRotation();
	void OnShown();
	void OnEndRotation();
	bool IsDifferentRarityLevel(CustomizationItemRarity rarity);
	bool CheckRevealEffectBefore(bool shake, bool noExplosion, bool noBack);
	void Destroy();
	void SetInputEnabled(bool value);
	Vector2 GetSize();
    Vector3 GetPos();
}
