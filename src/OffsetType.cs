/// <summary>
/// Named integer offsets, ordered from Background at -5 up to Debug at 500.
/// </summary>
public enum OffsetType
{
    Background = -5,
    ScrollablePage = 0,
    Page = 5,
    Flyer = 10,
    Panel = 80,
    Shared = 100,
    Popup = 130,
    SpecialNotice = 200,
    Fader = 300,
    Debug = 500
}
