// Stand-in for Unity's Instantiate: clones whole hierarchies and re-points the references inside them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly StandInAssembly = typeof(Cloner).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? pose)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject asset)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                CopyFields(asset, copy, new Dictionary<Object, Object>());
                copy.name = asset.name + "(Clone)";
                return copy;
            }

            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = Clone(new[] { source }, parent);
            GameObject clone = (GameObject)map[source];
            clone.name = source.name + "(Clone)";
            if (pose.HasValue)
            {
                clone.transform.position = pose.Value.position;
                clone.transform.rotation = pose.Value.rotation;
            }
            else if (worldPositionStays && parent != null)
            {
                // Unity keeps the clone's world rotation and scale as well as its world position
                // when worldPositionStays is true under a parent; this stub restores only the
                // world position, so rotation and scale keep the source's local values under the
                // new parent.
                clone.transform.position = source.transform.position;
            }
            Activate(new[] { clone });
            return map[original];
        }

        /// <summary>Clones the roots together, so references between them point at the clones.</summary>
        internal static Dictionary<Object, Object> Clone(IList<GameObject> roots, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            foreach (GameObject root in roots)
                CreateObjects(root, parent, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component component && !(component is Transform))
                    CopyFields(component, pair.Value, map);
            }
            return map;
        }

        internal static void Activate(IEnumerable<GameObject> roots)
        {
            foreach (GameObject root in roots.ToList())
            {
                foreach (Transform t in root.transform.SelfAndDescendants())
                {
                    if (!t.gameObject.activeInHierarchy)
                        continue;
                    foreach (Component component in t.gameObject.Components.ToList())
                        PlayerLoop.Activate(component);
                }
            }
        }

        private static void CreateObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false, source.transform is RectTransform)
            {
                tag = source.tag,
                layer = source.layer
            };
            if (!source.activeSelf)
                clone.SetActive(false);
            clone.transform.CopyFrom(source.transform);
            if (parent != null)
                clone.transform.SetParent(parent, false);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.Components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.Components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform._children)
                CreateObjects(child.gameObject, clone.transform, map);
        }

        /// <summary>
        /// The game's own types copy their serialized fields, as Unity does; the stand-in's components copy all
        /// their state, which Unity keeps in its own serialized properties.
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            IEnumerable<FieldInfo> fields = Serialization.SerializedFields(source.GetType());
            if (source.GetType().Assembly == StandInAssembly)
                fields = AllFields(source.GetType());
            foreach (FieldInfo field in fields)
                field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Instance))
                {
                    if (!field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                        yield return field;
                }
            }
            if (typeof(Behaviour).IsAssignableFrom(type))
                yield return typeof(Behaviour).GetField("_enabled", Instance);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    // A null field stays null in the clone here, while Unity copies through its
                    // serializer, which gives a null serialized array, list, string or plain
                    // serializable class an empty value in the clone.
                    return null;
                case Object reference:
                    return map.TryGetValue(reference, out Object mapped) ? mapped : reference;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false))
                return value;
            object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
