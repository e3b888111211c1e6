/*
 * Non-generic view of ListIterator; its attribute points to the object-typed generic form, and
 * hasNext is exposed untyped.
 */
namespace _List
{
    [haxe.lang.GenericInterface(typeof(global::_List.ListIterator<object>))]
    public interface ListIterator : haxe.lang.IHxObject, haxe.lang.IGenericObject
    {
        object _List_ListIterator_cast<T_c>();

        bool hasNext();
    }
}
