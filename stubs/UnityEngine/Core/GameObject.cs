// Stand-in for Unity's core module (UnityEngine): GameObject, its components and its activation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal SceneManagement.Scene _scene;
        internal bool _isAsset;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Array.Empty<Type>()) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _scene = SceneManagement.SceneManager.GetActiveScene();
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            Components.Add(rect ? new RectTransform() : new Transform());
            Components[0].gameObject = this;
            PlayerLoop.Register(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        internal GameObject(string name, bool isAsset, bool rectTransform)
        {
            this.name = name;
            _isAsset = isAsset;
            _scene = SceneManagement.SceneManager.GetActiveScene();
            Components.Add(rectTransform ? new RectTransform() : new Transform());
            Components[0].gameObject = this;
            if (!isAsset)
                PlayerLoop.Register(this);
        }

        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string can be set here, unlike Unity, which throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
        /// error for others.
        /// </summary>
        public int layer { get; set; }
        public SceneManagement.Scene scene => transform.root.gameObject._scene;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject._activeSelf)
                        return false;
                }
                return !_isAsset && !_destroyed;
            }
        }

        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            List<GameObject> affected = transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            bool[] before = affected.Select(g => g.activeInHierarchy).ToArray();
            _activeSelf = value;
            for (int i = 0; i < affected.Count; i++)
            {
                bool now = affected[i].activeInHierarchy;
                if (before[i] == now)
                    continue;
                foreach (Component component in affected[i].Components.ToList())
                {
                    if (now)
                        PlayerLoop.Activate(component);
                    else
                        PlayerLoop.Deactivate(component);
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component component = AddComponentQuietly(componentType);
            if (activeInHierarchy)
                PlayerLoop.Activate(component);
            return component;
        }

        /// <summary>Adds the component and what it requires, without Awake or OnEnable: assets and clones call those later.</summary>
        internal Component AddComponentQuietly(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
                }
            }

            if (componentType == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.gameObject = this;
                rect.CopyFrom(transform);
                rect.Adopt(transform);
                Components[0] = rect;
                return rect;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
                return transform;

            // DisallowMultipleComponent is not checked, so a second copy is added, unlike Unity,
            // which refuses the duplicate and logs an error.
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => Components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.SelfAndDescendants()
                .Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.GetComponents<T>())
                .ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        /// <summary>
        /// The options argument is ignored, so nothing is reported when no behaviour handles the
        /// message, unlike Unity, which logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component component in Components.ToList())
            {
                if (component is MonoBehaviour behaviour && !behaviour._destroyed)
                    PlayerLoop.Invoke(behaviour, methodName, value);
            }
        }
    }
}
