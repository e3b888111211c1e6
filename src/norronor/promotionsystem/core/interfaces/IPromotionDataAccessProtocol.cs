/*
 * Host data that the promotion core queries: the A/B test group, client language, platform type,
 * and string or double properties, with string lookups also taking a StringMap.
 */
namespace norronor.promotionsystem.core.interfaces
{
    public interface IPromotionDataAccessProtocol : haxe.lang.IHxObject
    {
        string getGroupForTest(string testId);

        string getClientLanguage();

        string currentPlatformType();

        string getPropertyType(string propertyType, global::haxe.ds.StringMap propertyInfo);

        double getNumberPropertyType(string propertyType);
    }
}
