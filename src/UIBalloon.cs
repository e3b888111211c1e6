/// <summary>
/// A hint balloon over the menus; the footer hides it when it changes page.
/// </summary>
public class UIBalloon : UISharedObject
{
}
