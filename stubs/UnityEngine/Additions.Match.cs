// Stands in for the Unity engine: AssetBundle (a loaded bundle is a blank one; its assets are read
// from the bundle file when it holds a JSON array of serialized objects, with public and
// [SerializeField] fields as Unity serializes them; a built-in asset in the resources folder is one
// such object) and Caching (the engine's bundle cache, a folder
// under the application's cache path), Texture.mipMapBias (a value the renderer would use), and the
// blank placeholder a hole scene loads as.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        public string path { get; private set; }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            return new AssetBundle { path = path, name = Path.GetFileName(path) };
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            string text = File.ReadAllText(path).Trim();
            if (!text.StartsWith("[")) return new T[0];
            return JsonSerializer.Deserialize<T[]>(text, SerializedOptions);
        }

        /// <summary>A built-in asset shipped in the resources folder as one serialized object (JSON).</summary>
        internal static Object ReadSerialized(string file, Type type)
        {
            return (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, SerializedOptions);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            T blank = (T)Activator.CreateInstance(typeof(T), true);
            blank.name = name;
            return blank;
        }

        public void Unload(bool unloadAllLoadedObjects) { }

        static JsonSerializerOptions serializedOptions;
        static JsonSerializerOptions SerializedOptions
        {
            get
            {
                if (serializedOptions != null) return serializedOptions;
                DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
                resolver.Modifiers.Add(AddSerializedFields);
                serializedOptions = new JsonSerializerOptions { IncludeFields = true, TypeInfoResolver = resolver };
                return serializedOptions;
            }
        }

        static void AddSerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo) && info.Properties[i].Name != "name") info.Properties.RemoveAt(i);
            if (typeof(ScriptableObject).IsAssignableFrom(info.Type)) info.CreateObject = () => ScriptableObject.CreateInstance(info.Type);
            for (Type t = info.Type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsDefined(typeof(SerializeField), true) && info.Properties.All(p => p.Name != f.Name))
                    {
                        FieldInfo field = f;
                        JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = o => field.GetValue(o);
                        p.Set = (o, v) => field.SetValue(o, v);
                        info.Properties.Add(p);
                    }
        }
    }



    public partial class Texture
    {
        public float mipMapBias { get; set; }
    }

    public static partial class Caching
    {
        public static bool ready { get { return true; } }
        public static string cacheFolder { get { return Path.Combine(Application.temporaryCachePath, "AssetBundles"); } }

        public static bool ClearCache()
        {
            if (Directory.Exists(cacheFolder)) Directory.Delete(cacheFolder, true);
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        /// <summary>The blank placeholder a hole scene ("ENV_hole_NN", "ENV_luckyshot_NN") loads as: the hole's art and level
        /// are not written. One root object of the scene's name holds the game's Hole: a flat green 4 m wide and 16 m long (a
        /// box on the Ground layer, tagged Grass) over the out-of-bounds ground (Environment layer), four spawn points in a row
        /// at one end, the cup (HoleTrigger) 8 m ahead of the first; hole NN stands at x = 20 m x NN (bot records are world positions).
        /// A lucky-shot hole's cup is only the centre of its prize discs: the ball can't drop into it.</summary>
        static bool AddPlaceholderHole(string name)
        {
            if (!name.Contains("_hole_") && !name.Contains("_luckyshot_")) return false;
            GameObject root = new GameObject(name);
            root.SetActive(false);
            root.transform.position = new Vector3(20f * int.Parse(name.Substring(name.LastIndexOf('_') + 1)), 0f, 0f);
            GameObject green = new GameObject("Green");
            green.transform.SetParent(root.transform, false);
            green.layer = LayerMask.NameToLayer("Ground");
            green.tag = "Grass";
            BoxCollider ground = green.AddComponent<BoxCollider>();
            ground.size = new Vector3(4f, 0.2f, 16f);
            ground.center = new Vector3(0f, -0.1f, 6f);
            GameObject outside = new GameObject("OutOfBounds");
            outside.transform.SetParent(root.transform, false);
            outside.layer = LayerMask.NameToLayer("Environment");
            BoxCollider outsideGround = outside.AddComponent<BoxCollider>();
            outsideGround.size = new Vector3(100f, 1f, 100f);
            outsideGround.center = new Vector3(0f, -3f, 0f);
            for (int i = 0; i < 4; i++)
            {
                GameObject spawn = new GameObject("SpawnPoint" + i, Resources.TypeNamed("SpawnPoint"));
                spawn.transform.SetParent(root.transform, false);
                spawn.transform.localPosition = new Vector3(0f, 0f, -0.4f * i);
            }
            GameObject cup = new GameObject("Cup", Resources.TypeNamed("HoleTrigger"));
            cup.transform.SetParent(root.transform, false);
            cup.transform.localPosition = new Vector3(0f, 0f, 8f);
            if (name.Contains("_hole_"))
            {
                SphereCollider cupTrigger = cup.AddComponent<SphereCollider>();
                cupTrigger.isTrigger = true;
                cupTrigger.radius = 0.1f;
            }
            GameObject flag = new GameObject("FlagPlaceholder");
            flag.transform.SetParent(cup.transform, false);
            Component hole = root.AddComponent(Resources.TypeNamed("Hole"));
            hole.GetType().GetField("FlagPlaceholder").SetValue(hole, flag.transform);
            root.SetActive(true);
            return true;
        }
    }
}
