using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Utilities.FoundationUnity.Lifecycle
{
    /// <summary>
    /// A MonoBehaviour that reports its own destruction, whoever destroys it.
    /// </summary>
    public abstract class MonoDestroyable : MonoBehaviour
    {
        public event Action<MonoDestroyable> Destroyed;

        /// <summary>
        /// True from OnDestroy on. Until then, a Destroy requested this frame still reads false.
        /// </summary>
        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// Destroys the whole GameObject, at the end of the frame like any Destroy.
        /// </summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            IsDestroyed = true;
            Destroyed?.Invoke(this);
        }
    }
}
