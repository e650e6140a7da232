// Stand-in for Unity's core module (UnityEngine): Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _enabledCalled;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public new string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value)
                        PlayerLoop.Activate(this);
                    else
                        PlayerLoop.Deactivate(this);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && !_destroyed && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal CancellationTokenSource _destroyCancellation;

        public CancellationToken destroyCancellationToken
        {
            get
            {
                _destroyCancellation ??= new CancellationTokenSource();
                if (_destroyed)
                    _destroyCancellation.Cancel();
                return _destroyCancellation.Token;
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabled)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopAllCoroutines() => Coroutines.StopAll(this);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            PlayerLoop.Invoke(instance, "Awake", null);
            PlayerLoop.Invoke(instance, "OnEnable", null);
            return instance;
        }
    }
}
