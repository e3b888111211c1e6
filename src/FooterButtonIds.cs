public enum FooterButtonIds
{
    STORE = 0,
    CUSTOMIZATION = 1,
    HOME = 2,
    FRIENDS = 3,
    LEADERBOARDS = 4
}
