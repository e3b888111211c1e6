/*
 * Non-generic signal view offering disconnectAll, and disconnectGroup by int id, which returns a
 * bool.
 */
namespace hxsignal
{
    [haxe.lang.GenericInterface(typeof(global::hxsignal.Signal<object>))]
    public interface Signal : haxe.lang.IHxObject, haxe.lang.IGenericObject
    {
        object hxsignal_Signal_cast<SlotType_c>();

        void disconnectAll();

        bool disconnectGroup(int id);
    }
}
