// Stand-in for the Unity engine: members the game's UI uses, and the prefab outlines the stand-in builds its
// placeholder prefabs from (a prefab is not written; Resources/<Name>.prefab, when shipped, lists the child objects
// a prefab has and the game components on them, one "Child/Path: Type, Type" a line).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        static void AddOutlinedChildren(GameObject root, string path)
        {
            string file = Path.Combine(Folder, path + ".prefab");
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(':');
                if (parts[0].Trim().Length == 0) continue;
                Transform parent = root.transform;
                foreach (string name in parts[0].Trim().Split('/'))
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
                    Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
                    if (type == null) throw new ArgumentException(file + ": no component type " + typeName);
                    parent.gameObject.AddComponent(type);
                }
            }
        }
    }
}
