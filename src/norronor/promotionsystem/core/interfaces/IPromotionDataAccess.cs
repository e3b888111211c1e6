/*
 * Data source set up from a configuration object, reporting success as a bool, and then queried by
 * string key for an untyped result.
 */
namespace norronor.promotionsystem.core.interfaces
{
    public interface IPromotionDataAccess : haxe.lang.IHxObject
    {
        bool initWithConfiguration(object configuration);

        object execute(string key);
    }
}
