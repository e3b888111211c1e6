// Stands in for the Unity engine: AssetBundle (a loaded bundle is a blank one; its assets are read
// from the bundle file when it holds a JSON array of serialized objects, with public and
// [SerializeField] fields as Unity serializes them) and Caching (the engine's bundle cache, a folder
// under the application's cache path), and Texture.mipMapBias (a value the renderer would use).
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
