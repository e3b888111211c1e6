/*
 * Map contract in two layers: a non-generic IMap for untyped use, and IMap<K, V>, which extends it
 * and adds set; the attribute links the two.
 */
namespace haxe
{
    [haxe.lang.GenericInterface(typeof(global::haxe.IMap<object, object>))]
    public interface IMap : haxe.lang.IHxObject, haxe.lang.IGenericObject
    {
        object haxe_IMap_cast<K_c, V_c>();
    }

    public interface IMap<K, V> : haxe.lang.IHxObject, global::haxe.IMap
    {
        void set(K k, V v);
    }
}
