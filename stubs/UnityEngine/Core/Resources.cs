// Stand-in for Unity's core module (UnityEngine): Resources and JsonUtility over the stand-in's asset format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Reads Resources/&lt;path&gt;.json: a ScriptableObject is its serialized fields (fields the file leaves out keep their
    /// defaults; without a file it is null, as in Unity), a prefab is a GameObject hierarchy; art types are blank
    /// placeholders named after their path.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        internal static void Reset() => _loaded.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            string key = $"{type.FullName}:{path}";
            if (_loaded.TryGetValue(key, out Object cached) && cached != null)
                return cached;
            Object loaded = LoadUncached(path, type);
            if (loaded != null)
                _loaded[key] = loaded;
            return loaded;
        }

        /// <summary>
        /// A sprite sheet is Resources/&lt;path&gt;.json, {"frameCount", "frameWidth", "frameHeight"}: its frames side by side
        /// on one blank texture, named &lt;sheet&gt;_&lt;index&gt; as Unity names a sliced sheet. A sheet that doesn't ship loads none.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string file = Path.Combine(Engine.ResourcesFolder, path + ".json");
            // Only sprites load here, all from one sheet file, and any other type or a missing
            // file gives an empty array, while Unity's LoadAll loads every asset of the type found
            // in the folder at path.
            if (typeof(T) != typeof(Sprite) || !File.Exists(file))
                return Array.Empty<T>();
            JsonElement sheet = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            int count = sheet.GetProperty("frameCount").GetInt32();
            int width = sheet.GetProperty("frameWidth").GetInt32();
            int height = sheet.GetProperty("frameHeight").GetInt32();
            string name = Path.GetFileName(path);
            var texture = new Texture2D(count * width, height) { name = name };
            return Enumerable.Range(0, count).Select(i =>
            {
                Sprite frame = Sprite.Create(texture, new Rect(i * width, 0f, width, height), new Vector2(0.5f, 0.5f));
                frame.name = $"{name}_{i}";
                return (T)(Object)frame;
            }).ToArray();
        }

        internal static string[] StandInList(string folder)
        {
            string directory = Path.Combine(Engine.ResourcesFolder, folder);
            return Directory.Exists(directory)
                ? Directory.GetFiles(directory).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray()
                : Array.Empty<string>();
        }

        private static Object LoadUncached(string path, Type type)
        {
            string file = Path.Combine(Engine.ResourcesFolder, path + ".json");
            if (type == typeof(TextAsset))
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file))
                    return null;
                var asset = (ScriptableObject)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
                Serialization.Populate(asset, JsonDocument.Parse(File.ReadAllText(file)).RootElement, (reference, t) => Load(reference, t));
                Serialization.FillDefaults(asset);
                PlayerLoop.Invoke(asset, "OnEnable", null);
                return asset;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!File.Exists(file))
                    return null;
                GameObject prefab = AssetLoader.Build(File.ReadAllText(file), path)[0];
                return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            // Any other type yields a blank object even when nothing exists at path, unlike Unity,
            // whose Load gives null for a missing asset.
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = path;
            return placeholder;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                Serialization.Write(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            // Unity's FromJson rejects types derived from UnityEngine.Object, while this stub
            // creates them like any other type.
            object value = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, value);
            return (T)value;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Serialization.Populate(objectToOverwrite, JsonDocument.Parse(json).RootElement, (reference, type) => null);
        }
    }
}
