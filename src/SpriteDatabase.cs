using UnityEngine;

/// <summary>
/// The game's sprites by name (icons, flags, currency and box images).
/// </summary>
public class SpriteDatabase : Database<Sprite>
{
}
