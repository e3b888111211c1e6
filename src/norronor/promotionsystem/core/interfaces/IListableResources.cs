/*
 * Takes an output Array and returns an Array holding the resource list.
 */
namespace norronor.promotionsystem.core.interfaces
{
    public interface IListableResources : haxe.lang.IHxObject
    {
        global::haxe.root.Array<object> getResourceList(global::haxe.root.Array<object> outputList);
    }
}
