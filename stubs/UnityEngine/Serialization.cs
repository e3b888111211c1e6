// Stand-in for the Unity engine's serialized fields. A scene or prefab would fill a behaviour's serialized
// fields; here no scene exists, so when a behaviour wakes its missing references are filled the plain way:
// a reference to a game component is found in its own hierarchy or the scene, anything else (and a
// component that exists nowhere) is a blank placeholder object under the behaviour's GameObject; strings,
// arrays, lists and [Serializable] classes are created empty, as Unity's serializer does. A reference an outline gives as missing stays missing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && !f.IsDefined(typeof(HideInInspector), true) && !f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), true))
                        yield return f;
        }

        internal static void FillReferences(MonoBehaviour owner)
        {
            foreach (FieldInfo f in Serialized(owner.GetType()))
            {
                object value = f.GetValue(owner);
                if (value is Object) continue;
                if (value != null && !(value is ICollection && ((ICollection)value).Count == 0 && !(value is string))) continue;
                object filled = Blank(f.FieldType, f.Name, owner, 0);
                if (filled != null) f.SetValue(owner, filled);
            }
        }

        /// <summary>The serializable plain fields (strings, arrays, lists, [Serializable] classes) of an asset, created empty.</summary>
        internal static void FillPlainFields(Object owner)
        {
            foreach (FieldInfo f in Serialized(owner.GetType()))
                if (f.GetValue(owner) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    object filled = Blank(f.FieldType, f.Name, null, 0);
                    if (filled != null) f.SetValue(owner, filled);
                }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.GetConstructor(Type.EmptyTypes) != null && t.Namespace != "System" && !t.IsArray;
        }

        static object Blank(Type type, string name, MonoBehaviour owner, int depth)
        {
            if (type == typeof(string)) return "";
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            Component[] found = element != null && owner != null && typeof(Component).IsAssignableFrom(element) && !IsEngineType(element)
                ? owner.gameObject.GetComponentsInChildren(element, true).Where(c => c != owner).ToArray() : new Component[0];
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, found.Length);
                if (found.Length > 0) Array.Copy(found, array, found.Length);
                return array;
            }
            if (element != null)
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (Component c in found) list.Add(c);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Placeholder(type, name, owner);
            if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract) return Activator.CreateInstance(type);
            if (IsSerializableClass(type) && depth < 4)
            {
                object o = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (f.GetValue(o) == null && !(typeof(Object).IsAssignableFrom(f.FieldType)))
                    {
                        object v = Blank(f.FieldType, f.Name, owner, depth + 1);
                        if (v != null) f.SetValue(o, v);
                    }
                return o;
            }
            return null;
        }

        static bool IsEngineType(Type type) { return type.Assembly == typeof(Object).Assembly; }

        static object Placeholder(Type type, string name, MonoBehaviour owner)
        {
            if (type == typeof(Object) || type.IsAbstract && !typeof(Component).IsAssignableFrom(type)) return null;
            if (!IsEngineType(type) && typeof(Component).IsAssignableFrom(type))
            {
                Component existing = owner.gameObject.GetComponentInChildren(type) ?? owner.gameObject.GetComponentInParent(type)
                    ?? (Component)Object.FindObjectOfType(type);
                if (existing != null) return existing;
            }
            if (type == typeof(GameObject)) return Child(owner, name).gameObject;
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                Transform t = Child(owner, name);
                return type == typeof(RectTransform) ? t.gameObject.AddComponent<RectTransform>() : t;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
                GameObject child = Child(owner, name).gameObject;
                return child.GetComponent(type) ?? child.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        static Transform Child(MonoBehaviour owner, string name)
        {
            Transform named = owner.transform.Find(name);
            if (named != null) return named;
            GameObject go = new GameObject(name);
            if (owner.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.SetParent(owner.transform, false);
            return go.transform;
        }

        internal static void CopyFields(object from, object to)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType.Assembly == typeof(Object).Assembly && (f.Name == "coroutines" || f.Name == "components")) continue;
                    // A game field Unity does not serialize keeps the new instance's initial value, as in Unity.
                    if (f.DeclaringType.Assembly != typeof(Object).Assembly && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                    object v = f.GetValue(from);
                    if (v is IList && !(v is Array) && v.GetType().IsGenericType && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        IList copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object item in (IList)v) copy.Add(CopySerializable(item));
                        v = copy;
                    }
                    else if (v is Array && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) v = ((Array)v).Clone();
                    else if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) v = CopySerializable(v);
                    f.SetValue(to, v);
                }
        }

        // An instance's copy of a serializable class the prefab holds (its references are then remapped to the instance's objects).
        static object CopySerializable(object value)
        {
            if (value == null || !IsSerializableClass(value.GetType())) return value;
            object copy = typeof(object).GetMethod("MemberwiseClone", Fields).Invoke(value, null);
            foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType.IsClass && !(f.GetValue(value) is Object)) f.SetValue(copy, CopySerializable(f.GetValue(value)));
            return copy;
        }

        internal static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(target);
                    Object o = v as Object;
                    Object mapped;
                    if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) f.SetValue(target, mapped);
                    else if (v is IList && !f.FieldType.IsInterface)
                    {
                        IList list = (IList)v;
                        for (int i = 0; i < list.Count; i++)
                        {
                            Object item = list[i] as Object;
                            if (!ReferenceEquals(item, null) && map.TryGetValue(item, out mapped)) list[i] = mapped;
                            else if (list[i] != null && IsSerializableClass(list[i].GetType())) Remap(list[i], map);
                        }
                    }
                    else if (v != null && IsSerializableClass(v.GetType())) Remap(v, map);
                }
        }
    }
}
