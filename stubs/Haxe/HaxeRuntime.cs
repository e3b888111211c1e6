// Stands in for the Haxe C# runtime and the generic halves of the Haxe-generated libraries (haxe std, hxsignal)
// that the interface shells in src/ name; declarations only, nothing here runs.
using System;

namespace haxe.lang
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class GenericInterfaceAttribute : Attribute { public GenericInterfaceAttribute(Type generic) { } }
    public interface IGenericObject { }
    public class Function { }
    public struct Null<T> { public T value; public bool hasValue; }
}

namespace haxe.root
{
    public class Array { }
    public class Array<T> : Array { }
    public interface List<T> : List { }
}

namespace haxe.ds
{
    public class StringMap { }
    public class StringMap<T> : StringMap { }
    public interface BalancedTree<K, V> : BalancedTree { }
    public interface TreeNode<K, V> : TreeNode { }
}

namespace haxe.ds._ObjectMap
{
    public interface ObjectMapKeyIterator<K, V> : ObjectMapKeyIterator { }
    public interface ObjectMapValueIterator<K, V> : ObjectMapValueIterator { }
}

namespace haxe.ds._StringMap
{
    public interface StringMapKeyIterator<T> : StringMapKeyIterator { }
    public interface StringMapValueIterator<T> : StringMapValueIterator { }
}

namespace _Array { public interface ArrayIterator<T> : ArrayIterator { } }
namespace _List { public interface ListIterator<T> : ListIterator { } }

namespace hxsignal
{
    public interface Signal<T> : Signal { }
}

namespace hxsignal.ds
{
    public interface LinkedList<T> : LinkedList { }
    public interface TreeMap<K, V> : TreeMap { }
}

namespace hxsignal.impl
{
    public interface Connection<T> : Connection { }
    public interface Signal1<T1> : Signal1 { }
    public interface Signal2<T1, T2> : Signal2 { }
    public interface Signal3<T1, T2, T3> : Signal3 { }
    public interface SignalBase<T> : SignalBase { }
    public interface SlotMap<T> : SlotMap { }
}
