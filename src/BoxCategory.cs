public enum BoxCategory
{
    free,
    common,
    premium,
    vip,
    tutorial,
    timedCommon,
    timedPremium,
    timedVip
}
