// Stand-in for Unity's prefab and scene files: builds GameObject hierarchies from the stand-in's JSON format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Text.Json;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// {"name", "tag", "layer", "active", "components": {"TypeName": {fields}}, "children": [...]}; a file holds one
    /// such object or an array of them. A reference is "#Name" for an object of the same file, or a Resources path.
    /// A serialized component or GameObject reference the file leaves unset gets a new child named after the field.
    /// </summary>
    internal static class AssetLoader
    {
        private const int AutoChildDepth = 4;
        private static Dictionary<string, Type> _types;

        internal static List<GameObject> Build(string json, string source)
        {
            JsonElement root = JsonDocument.Parse(json).RootElement;
            JsonElement[] items = root.ValueKind == JsonValueKind.Array ? root.EnumerateArray().ToArray() : new[] { root };
            var pending = new List<(Component component, JsonElement fields)>();
            List<GameObject> roots = items.Select(item => CreateObject(item, null, pending, source)).ToList();
            List<GameObject> all = roots.SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject).ToList();

            object Resolve(string reference, Type type)
            {
                if (!reference.StartsWith("#"))
                    return Resources.Load(reference, type);
                GameObject target = all.FirstOrDefault(g => g.name == reference.Substring(1))
                    ?? throw new InvalidOperationException($"{source}: no object named '{reference}'.");
                return type.IsAssignableFrom(typeof(GameObject)) ? target : (object)target.GetComponent(type)
                    ?? throw new InvalidOperationException($"{source}: '{reference}' has no {type.Name}.");
            }

            foreach ((Component component, JsonElement fields) in pending)
            {
                try
                {
                    Serialization.Populate(component, fields, Resolve);
                }
                catch (Exception exception) when (!(exception is InvalidOperationException))
                {
                    throw new InvalidOperationException($"{source}: {component.GetType().Name} on '{component.name}': {exception.Message}", exception);
                }
            }
            foreach ((Component component, JsonElement fields) in pending)
                FillUnset(component, fields, AutoChildDepth);
            return roots;
        }

        private static GameObject CreateObject(JsonElement json, Transform parent, List<(Component, JsonElement)> pending, string source)
        {
            JsonElement components = json.TryGetProperty("components", out JsonElement c) ? c : default;
            bool rect = components.ValueKind == JsonValueKind.Object && components.EnumerateObject().Any(p => IsUi(FindType(p.Name, source)));
            var gameObject = new GameObject(json.TryGetProperty("name", out JsonElement name) ? name.GetString() : "GameObject", true, rect || parent is RectTransform);
            if (json.TryGetProperty("tag", out JsonElement tag))
                gameObject.tag = tag.GetString();
            if (json.TryGetProperty("layer", out JsonElement layer))
                gameObject.layer = layer.GetInt32();
            if (parent != null)
                gameObject.transform.SetParent(parent, false);

            if (components.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in components.EnumerateObject())
                {
                    Type type = FindType(property.Name, source);
                    Component component = gameObject.GetComponent(type) is Component existing && existing.GetType() == type
                        ? existing
                        : gameObject.AddComponentQuietly(type);
                    pending.Add((component, property.Value));
                }
            }
            if (json.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                    CreateObject(child, gameObject.transform, pending, source);
            }
            if (json.TryGetProperty("active", out JsonElement active) && !active.GetBoolean())
                gameObject.SetActive(false);
            return gameObject;
        }

        /// <summary>
        /// Unity leaves an unassigned reference field null, but here each one on a script
        /// MonoBehaviour gets a new child object, and that child's own unset references get theirs,
        /// down to AutoChildDepth levels of generated children.
        /// </summary>
        private static void FillUnset(Component component, JsonElement fields, int depth)
        {
            if (!(component is MonoBehaviour) || component.GetType().Assembly == typeof(AssetLoader).Assembly)
                return;
            Serialization.FillDefaults(component);
            foreach (FieldInfo field in Serialization.SerializedFields(component.GetType()))
            {
                Type type = field.FieldType;
                bool reference = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
                if (!reference || depth == 0 || (Object)field.GetValue(component) != null || fields.ValueKind == JsonValueKind.Object && fields.TryGetProperty(Serialization.JsonName(field), out _))
                    continue;
                var child = new GameObject(Serialization.JsonName(field).TrimStart('_'), true, component.transform is RectTransform || IsUi(type));
                child.transform.SetParent(component.transform, false);
                if (type == typeof(GameObject))
                {
                    field.SetValue(component, child);
                    continue;
                }
                Component added = child.AddComponentQuietly(type);
                field.SetValue(component, added);
                FillUnset(added, default, depth - 1);
            }
        }

        /// <summary>The stand-in and the assemblies beside it that are built against it, as Unity loads the project's scripts.</summary>
        private static IEnumerable<Assembly> ScriptAssemblies()
        {
            string standIn = typeof(AssetLoader).Assembly.GetName().Name;
            yield return typeof(AssetLoader).Assembly;
            foreach (string path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                using (var reader = new PEReader(File.OpenRead(path)))
                {
                    if (!reader.HasMetadata)
                        continue;
                    MetadataReader metadata = reader.GetMetadataReader();
                    if (!metadata.AssemblyReferences.Any(h => metadata.GetString(metadata.GetAssemblyReference(h).Name) == standIn))
                        continue;
                }
                yield return Assembly.Load(AssemblyName.GetAssemblyName(path));
            }
        }

        private static bool IsUi(Type type)
        {
            return typeof(RectTransform).IsAssignableFrom(type) || type.GetCustomAttributes<RequireComponent>(true).Any(r => r.m_Type0 == typeof(RectTransform))
                || type.Namespace == "UnityEngine.UI" || type.Namespace == "TMPro" || type.Name == "Canvas" || type.Name == "CanvasGroup";
        }

        private static Type FindType(string name, string source)
        {
            _types ??= ScriptAssemblies()
                .SelectMany(a => a.GetTypes())
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                .GroupBy(t => t.Name)
                .ToDictionary(g => g.Key, g => g.OrderBy(t => t.Assembly == typeof(AssetLoader).Assembly).First());
            return _types.TryGetValue(name, out Type type) ? type : throw new InvalidOperationException($"{source}: no component type '{name}'.");
        }
    }
}
