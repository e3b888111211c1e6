/*
 * Shared signal contract: the slot count through get_numSlots, and removal of every slot or of one
 * group chosen by int id.
 */
namespace hxsignal.impl
{
    [haxe.lang.GenericInterface(typeof(global::hxsignal.impl.SignalBase<object>))]
    public interface SignalBase : haxe.lang.IHxObject, haxe.lang.IGenericObject
    {
        object hxsignal_impl_SignalBase_cast<SlotType_c>();

        int get_numSlots();

        void disconnectAll();

        bool disconnectGroup(int id);
    }
}
