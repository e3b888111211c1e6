/*
 * Key iterator over a string map; besides hasNext it declares next, which returns keys directly as
 * string without a generic type argument.
 */
namespace haxe.ds._StringMap
{
    [haxe.lang.GenericInterface(typeof(global::haxe.ds._StringMap.StringMapKeyIterator<object>))]
    public interface StringMapKeyIterator : haxe.lang.IHxObject, haxe.lang.IGenericObject
    {
        object haxe_ds__StringMap_StringMapKeyIterator_cast<T_c>();

        bool hasNext();

        string next();
    }
}
