/*
 * Non-generic view of a signal with three type parameters; it extends SignalBase and redeclares
 * that base's cast method alongside its own.
 */
namespace hxsignal.impl
{
    [haxe.lang.GenericInterface(typeof(global::hxsignal.impl.Signal3<object, object, object>))]
    public interface Signal3 : haxe.lang.IHxObject, global::hxsignal.impl.SignalBase, haxe.lang.IGenericObject
    {
        object hxsignal_impl_Signal3_cast<T1_c, T2_c, T3_c>();

        object hxsignal_impl_SignalBase_cast<SlotType_c>();
    }
}
