/*
 * Loads an asset from Resources by path and type, throwing instead of returning null:
 * ArgumentException for a null, empty or whitespace path, and InvalidOperationException when
 * nothing of type T is found there.
 */
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Utilities.AssetsManagement
{
    public class ResourcesAssetsLoader
    {
        public T Load<T>(string resourcePath) where T : UnityEngine.Object
        {
            if (string.IsNullOrWhiteSpace(resourcePath))
            {
                throw new ArgumentException("Resources path must not be empty.", nameof(resourcePath));
            }

            T asset = Resources.Load<T>(resourcePath);
            if (asset == null)
            {
                throw new InvalidOperationException(
                    $"Missing Resources asset '{resourcePath}' of type {typeof(T).FullName}.");
            }

            return asset;
        }
    }
}
