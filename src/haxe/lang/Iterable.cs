/*
 * Iterable in two layers: a non-generic interface for untyped use, and Iterable<T>, whose
 * iterator() returns a typed Iterator<T>.
 */
namespace haxe.lang
{
    [global::haxe.lang.GenericInterface(typeof(global::haxe.lang.Iterable<object>))]
    public interface Iterable : global::haxe.lang.IHxObject, global::haxe.lang.IGenericObject
    {
        object haxe_lang_Iterable_cast<T_c>();
    }

    public interface Iterable<T> : global::haxe.lang.IHxObject, global::haxe.lang.Iterable
    {
        global::haxe.lang.Iterator<T> iterator();
    }
}
