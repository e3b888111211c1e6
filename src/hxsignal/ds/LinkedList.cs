/*
 * Linked list view that also implements haxe.root.List, redeclaring List_cast beside its own cast
 * method, and adds a list iterator.
 */
namespace hxsignal.ds
{
    [haxe.lang.GenericInterface(typeof(global::hxsignal.ds.LinkedList<object>))]
    public interface LinkedList : haxe.lang.IHxObject, global::haxe.root.List, haxe.lang.IGenericObject
    {
        object hxsignal_ds_LinkedList_cast<T_c>();

        object List_cast<T_c>();

        /// <summary>
        /// Removal takes both the node and its predecessor, each as an Array.
        /// </summary>
        void removeNode(global::haxe.root.Array node, global::haxe.root.Array prev);

        object listIterator();
    }
}
