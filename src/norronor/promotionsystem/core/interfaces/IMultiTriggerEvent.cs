/*
 * Event with only two operations: activate and reset.
 */
namespace norronor.promotionsystem.core.interfaces
{
    public interface IMultiTriggerEvent : haxe.lang.IHxObject
    {
        void activate();

        void reset();
    }
}
