/*
 * Iterator split in two: the non-generic part has hasNext, so untyped code can test for more
 * items, and Iterator<T> adds a typed next.
 */
namespace haxe.lang
{
    [global::haxe.lang.GenericInterface(typeof(global::haxe.lang.Iterator<object>))]
    public interface Iterator : global::haxe.lang.IHxObject, global::haxe.lang.IGenericObject
    {
        object haxe_lang_Iterator_cast<T_c>();

        bool hasNext();
    }

    public interface Iterator<T> : global::haxe.lang.IHxObject, global::haxe.lang.Iterator
    {
        T next();
    }
}
