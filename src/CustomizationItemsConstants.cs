public static class CustomizationItemsConstants
{
    public const int BALL_CUSTOMIZATIONTYPEID = CustomizationItemType.ball;
}
