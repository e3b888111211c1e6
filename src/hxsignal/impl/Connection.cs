/*
 * Non-generic view of Connection that exposes only a generic cast method returning object.
 */
namespace hxsignal.impl
{
    [haxe.lang.GenericInterface(typeof(global::hxsignal.impl.Connection<object>))]
    public interface Connection : haxe.lang.IHxObject, haxe.lang.IGenericObject
    {
        object hxsignal_impl_Connection_cast<SlotType_c>();
    }
}
