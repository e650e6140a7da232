using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace _Project.Develop.Runtime.Infrastructure.Scopes
{
    /// <summary>
    /// Owns Unity objects for a container: Own hands the object back, and disposing destroys
    /// every object owned.
    /// </summary>
    public abstract class UnityObjectsOwner : IDisposable
    {
        private readonly List<Object> _ownedObjects = new List<Object>();

        public T Own<T>(T unityObject) where T : Object
        {
            _ownedObjects.Add(unityObject);
            return unityObject;
        }

        /// <summary>
        /// An owned component stands for its whole GameObject, so the GameObject is destroyed.
        /// Objects already destroyed are skipped.
        /// </summary>
        public void Dispose()
        {
            for (int i = _ownedObjects.Count - 1; i >= 0; i--)
            {
                Object ownedObject = _ownedObjects[i];

                if (ownedObject == null)
                    continue;

                Object.Destroy(ownedObject is Component component ? component.gameObject : ownedObject);
            }

            _ownedObjects.Clear();
        }
    }
}
