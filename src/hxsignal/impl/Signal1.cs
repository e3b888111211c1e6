/*
 * Non-generic view of a signal with one type parameter; it extends SignalBase and redeclares that
 * base's cast method.
 */
namespace hxsignal.impl
{
    [haxe.lang.GenericInterface(typeof(global::hxsignal.impl.Signal1<object>))]
    public interface Signal1 : haxe.lang.IHxObject, global::hxsignal.impl.SignalBase, haxe.lang.IGenericObject
    {
        object hxsignal_impl_Signal1_cast<T1_c>();

        object hxsignal_impl_SignalBase_cast<SlotType_c>();
    }
}
