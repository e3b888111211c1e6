/*
 * Non-generic view of the object map key iterator; its attribute names the object-typed generic
 * form, and hasNext is its only iteration member here.
 */
namespace haxe.ds._ObjectMap
{
    [haxe.lang.GenericInterface(typeof(global::haxe.ds._ObjectMap.ObjectMapKeyIterator<object, object>))]
    public interface ObjectMapKeyIterator : haxe.lang.IHxObject, haxe.lang.IGenericObject
    {
        object haxe_ds__ObjectMap_ObjectMapKeyIterator_cast<T_c, V_c>();

        bool hasNext();
    }
}
