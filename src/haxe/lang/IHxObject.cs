/*
 * Dynamic field access contract: fields are addressed by name plus an int hash, with object and
 * double variants for get, set and lookup, along with delete, invoke with an argument Array, and
 * collecting field names into an array.
 */
namespace haxe.lang
{
    public interface IHxObject
    {
        bool __hx_deleteField(string field, int hash);

        object __hx_lookupField(string field, int hash, bool throwErrors, bool isCheck);

        /// <summary>
        /// The _f variants carry numbers as double, which avoids boxing them into object.
        /// </summary>
        double __hx_lookupField_f(string field, int hash, bool throwErrors);

        object __hx_lookupSetField(string field, int hash, object value);

        double __hx_lookupSetField_f(string field, int hash, double value);

        double __hx_setField_f(string field, int hash, double value, bool handleProperties);

        object __hx_setField(string field, int hash, object value, bool handleProperties);

        object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties);

        double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties);

        object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs);

        /// <summary>
        /// Adds the field names to the passed array and returns nothing.
        /// </summary>
        void __hx_getFields(global::haxe.root.Array<object> baseArr);
    }
}
