/*
 * Non-generic view of a signal with two type parameters; it extends SignalBase and redeclares that
 * base's cast method alongside its own.
 */
namespace hxsignal.impl
{
    [haxe.lang.GenericInterface(typeof(global::hxsignal.impl.Signal2<object, object>))]
    public interface Signal2 : haxe.lang.IHxObject, global::hxsignal.impl.SignalBase, haxe.lang.IGenericObject
    {
        object hxsignal_impl_Signal2_cast<T1_c, T2_c>();

        object hxsignal_impl_SignalBase_cast<SlotType_c>();
    }
}
