/*
 * Saves promotion data as one string and loads it back as a string.
 */
namespace norronor.promotionsystem.core.interfaces
{
    public interface IPromotionPersistanceDelegate : haxe.lang.IHxObject
    {
        void saveData(string data);

        string loadData();
    }
}
