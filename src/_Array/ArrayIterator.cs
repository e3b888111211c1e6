/*
 * Non-generic view of ArrayIterator; its attribute points to the object-typed generic form, and
 * hasNext is exposed untyped.
 */
namespace _Array
{
    [haxe.lang.GenericInterface(typeof(global::_Array.ArrayIterator<object>))]
    public interface ArrayIterator : haxe.lang.IHxObject, haxe.lang.IGenericObject
    {
        object _Array_ArrayIterator_cast<T_c>();

        bool hasNext();
    }
}
