/*
 * Enum with a single member, EMPTY, which is also its default zero value.
 */
namespace haxe.lang
{
    public enum EmptyObject
    {
        EMPTY,
    }
}
