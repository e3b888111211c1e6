/// <summary>
/// The customization slots of a player: the ball (skin, trail and the hole effect it leaves at the
/// flag) and the club bag.
/// </summary>
public static class CustomizableObjectType
{
    public const int Ball = 1;
    public const int Club = 2;
    public const int Flag = Ball;
}
