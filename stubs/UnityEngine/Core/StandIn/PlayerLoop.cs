// Stand-in for Unity's player loop: the messages found by reflection, in Unity's order, and deferred destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class PlayerLoop
    {
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<(Object target, float time)> _destroyQueue = new List<(Object, float)>();

        internal static void Reset()
        {
            _objects.Clear();
            _behaviours.Clear();
            _destroyQueue.Clear();
        }

        internal static void Register(GameObject gameObject) => _objects.Add(gameObject);

        internal static IEnumerable<GameObject> SceneObjects() => _objects.Where(o => !o._destroyed && !o._isAsset).ToList();

        internal static void Activate(Component component)
        {
            if (!(component is MonoBehaviour behaviour))
                return;
            if (!behaviour._awoken)
            {
                behaviour._awoken = true;
                int order = ExecutionOrder(behaviour.GetType());
                int index = _behaviours.FindLastIndex(b => ExecutionOrder(b.GetType()) <= order);
                _behaviours.Insert(index + 1, behaviour);
                Invoke(behaviour, "Awake", null);
            }
            if (behaviour.enabled && !behaviour._enabledCalled && !behaviour._destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour._enabledCalled = true;
                Invoke(behaviour, "OnEnable", null);
            }
        }

        internal static void Deactivate(Component component)
        {
            if (!(component is MonoBehaviour behaviour))
                return;
            if (!behaviour.gameObject.activeInHierarchy || behaviour._destroyed)
                Coroutines.StopAll(behaviour);
            if (behaviour._enabledCalled)
            {
                behaviour._enabledCalled = false;
                Invoke(behaviour, "OnDisable", null);
            }
        }

        internal static void OnHierarchyActivityChanged(GameObject root, bool wasActive)
        {
            if (root._isAsset || wasActive == root.activeInHierarchy)
                return;
            foreach (Transform t in root.transform.SelfAndDescendants())
            {
                if (!t.gameObject.activeSelf)
                    continue;
                foreach (Component component in t.gameObject.Components.ToList())
                {
                    if (wasActive)
                        Deactivate(component);
                    else
                        Activate(component);
                }
            }
        }

        internal static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToList())
            {
                if (!behaviour._started && behaviour.isActiveAndEnabled)
                {
                    behaviour._started = true;
                    Invoke(behaviour, "Start", null);
                }
            }
        }

        internal static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToList())
            {
                if (behaviour._started && behaviour.isActiveAndEnabled)
                    Invoke(behaviour, message, null);
            }
        }

        /// <summary>Calls the named message if the object's type declares it; a returned IEnumerator runs as a coroutine.</summary>
        internal static void Invoke(object target, string name, object argument)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null)
                return;
            try
            {
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
                object result = method.Invoke(target, arguments);
                // Any message that returns an IEnumerator is started as a coroutine here; Unity
                // does this only for messages such as Start that may be coroutines, and logs an
                // error for Update, LateUpdate or FixedUpdate written that way.
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                    behaviour.StartCoroutine(routine);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay) => _destroyQueue.Add((target, Time.time + delay));

        internal static void ProcessDestroys()
        {
            foreach ((Object target, float time) entry in _destroyQueue.ToList())
            {
                if (entry.time > Time.time)
                    continue;
                _destroyQueue.Remove(entry);
                if (entry.target)
                    DestroyNow(entry.target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            switch (target)
            {
                case GameObject gameObject:
                    foreach (Transform t in gameObject.transform.SelfAndDescendants().Reverse())
                    {
                        foreach (Component component in t.gameObject.Components.ToList())
                            DestroyComponent(component);
                        t.gameObject._destroyed = true;
                        _objects.Remove(t.gameObject);
                    }
                    Transform parent = gameObject.transform.parent;
                    parent?._children.Remove(gameObject.transform);
                    break;
                case Transform transform:
                    DestroyNow(transform.gameObject);
                    break;
                case Component component:
                    DestroyComponent(component);
                    component.gameObject.Components.Remove(component);
                    break;
                default:
                    // Objects that are neither GameObjects nor components, such as
                    // ScriptableObjects, are only marked destroyed here; Unity also calls their
                    // OnDisable and OnDestroy.
                    target._destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component._destroyed)
                return;
            if (component is MonoBehaviour behaviour)
            {
                if (behaviour._enabledCalled)
                {
                    behaviour._enabledCalled = false;
                    Invoke(behaviour, "OnDisable", null);
                }
                Coroutines.StopAll(behaviour);
                behaviour._destroyCancellation?.Cancel();
                if (behaviour._awoken)
                    Invoke(behaviour, "OnDestroy", null);
                _behaviours.Remove(behaviour);
            }
            component._destroyed = true;
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo method))
                return method;
            for (Type t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(Instance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            _methods[(type, name)] = method;
            return method;
        }

        /// <summary>
        /// Only the DefaultExecutionOrder attribute sets the order here; Unity also applies the
        /// order set in the project's Script Execution Order settings.
        /// </summary>
        private static int ExecutionOrder(Type type) => type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
    }
}
