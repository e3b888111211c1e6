// Stand-in for the Unity engine: members the game's UI uses, and the prefab outlines the stand-in builds its
// placeholder prefabs from (a prefab is not written; Resources/<Name>.prefab, when shipped, lists the child objects
// a prefab has and the game components on them, one "Child/Path: Type, Type" a line (": Type" for the prefab's own
// object, "inactive" for a child the prefab keeps hidden), and the inspector values of the prefab's component, one ".field[index].field = value" a line (an engine
// component's property too, e.g. a ScrollRect's content): a child path for an object reference, "Resources:Name" for a
// referenced prefab, "missing" for a reference the prefab leaves empty, else the value).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Resources
    {
        static void AddOutlinedChildren(GameObject root, string path)
        {
            string file = Path.Combine(Folder, path + ".prefab");
            if (!File.Exists(file)) return;
            string[] lines = File.ReadAllLines(file);
            Component owner = root.GetComponents<Component>().Last();
            foreach (string line in lines.Where(l => !l.TrimStart().StartsWith(".")))
            {
                string[] parts = line.Split(':');
                if (line.Trim().Length == 0) continue;
                Transform parent = root.transform;
                foreach (string name in parts[0].Trim().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Transform child = parent.Find(name);
                    if (child == null)
                    {
                        GameObject go = new GameObject(name, typeof(RectTransform));
                        go.transform.SetParent(parent, false);
                        child = go.transform;
                    }
                    parent = child;
                }
                if (parts.Length < 2) continue;
                foreach (string typeName in parts[1].Split(',').Select(t => t.Trim()).Where(t => t.Length > 0))
                {
                    if (typeName == "inactive") { parent.gameObject.SetActive(false); continue; }
                    Type type = TypeNamed(typeName);
                    if (type == null) throw new ArgumentException(file + ": no component type " + typeName);
                    parent.gameObject.AddComponent(type);
                }
            }
            foreach (string line in lines.Where(l => l.TrimStart().StartsWith(".")))
                SetOutlinedValue(owner, line.Trim().Substring(1).Split(new[] { '=' }, 2));
        }

        // A type of the game (or of the engine) by its full name, as a prefab or scene names its components.
        internal static Type TypeNamed(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        static void SetOutlinedValue(Component owner, string[] assignment)
        {
            object target = owner;
            string[] steps = assignment[0].Trim().Split('.');
            for (int i = 0; i < steps.Length; i++)
            {
                string name = steps[i];
                int bracket = name.IndexOf('[');
                FieldInfo field = null;
                for (Type t = target.GetType(); field == null && t != null; t = t.BaseType)
                    field = t.GetField(bracket < 0 ? name : name.Substring(0, bracket), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                bool last = i == steps.Length - 1;
                if (bracket < 0)
                {
                    PropertyInfo property = field == null ? target.GetType().GetProperty(name) : null;
                    Type memberType = property != null ? property.PropertyType : field.FieldType;
                    object next = last ? OutlinedValue(memberType, assignment[1].Trim(), owner) : (property != null ? property.GetValue(target) : field.GetValue(target)) ?? Activator.CreateInstance(memberType, true);
                    if (property != null) property.SetValue(target, next); else field.SetValue(target, next);
                    target = next;
                    continue;
                }
                int index = int.Parse(name.Substring(bracket + 1, name.Length - bracket - 2));
                IList list = (IList)field.GetValue(target);
                Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                if (field.FieldType.IsArray && (list == null || list.Count <= index))
                {
                    Array grown = Array.CreateInstance(element, index + 1);
                    if (list != null) ((Array)list).CopyTo(grown, 0);
                    field.SetValue(target, list = grown);
                }
                if (list == null) field.SetValue(target, list = (IList)Activator.CreateInstance(field.FieldType));
                while (list.Count <= index) list.Add(typeof(Object).IsAssignableFrom(element) ? null : Activator.CreateInstance(element, true));
                if (last) list[index] = OutlinedValue(element, assignment[1].Trim(), owner);
                target = list[index];
            }
        }

        static object OutlinedValue(Type type, string value, Component owner)
        {
            if (value.StartsWith("Resources:"))
            {
                string name = value.Substring(10);
                Object loaded = Load(name, TypeNamed(name) ?? type);
                return type == typeof(GameObject) && loaded is Component ? ((Component)loaded).gameObject : loaded;
            }
            if (type == typeof(GameObject)) return owner.transform.Find(value).gameObject;
            if (typeof(Component).IsAssignableFrom(type))
            {
                Transform child = owner.transform.Find(value);
                return child.GetComponent(type) ?? child.gameObject.AddComponent(type);
            }
            if (value == "missing") { Object missing = (Object)Activator.CreateInstance(type, true); missing.destroyed = true; return missing; }
            if (type.IsEnum) return Enum.Parse(type, value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
