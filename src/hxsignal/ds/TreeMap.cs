/*
 * Tree map view that extends BalancedTree and redeclares its cast method beside its own.
 */
namespace hxsignal.ds
{
    [haxe.lang.GenericInterface(typeof(global::hxsignal.ds.TreeMap<object, object>))]
    public interface TreeMap : haxe.lang.IHxObject, global::haxe.ds.BalancedTree, haxe.lang.IGenericObject
    {
        object hxsignal_ds_TreeMap_cast<K_c, V_c>();

        object haxe_ds_BalancedTree_cast<K_c, V_c>();
    }
}
