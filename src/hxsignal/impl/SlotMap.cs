/*
 * Slot storage view: clearing, disconnecting all slots or one group by int id, and get_length for
 * the stored count.
 */
namespace hxsignal.impl
{
    [haxe.lang.GenericInterface(typeof(global::hxsignal.impl.SlotMap<object>))]
    public interface SlotMap : haxe.lang.IHxObject, haxe.lang.IGenericObject
    {
        object hxsignal_impl_SlotMap_cast<SlotType_c>();

        void clear();

        bool disconnectGroup(int groupId);

        void disconnectAll();

        int get_length();
    }
}
