/*
 * Spawns the tent prefab at a given point, registers its transform with the scene object owner,
 * and makes sure it carries an initialized TentVisual before returning it.
 */
using _Project.Develop.Runtime.Infrastructure.Scopes;
using _Project.Develop.Runtime.Utilities.AssetsManagement;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Tents
{
    public class TentFactory
    {
        private const string PrefabPath = "Prefab/Gameplay/Tent";

        private readonly ResourcesAssetsLoader _assets;
        private readonly SceneUnityObjects _sceneObjects;

        public TentFactory(ResourcesAssetsLoader assets, SceneUnityObjects sceneObjects)
        {
            _assets = assets;
            _sceneObjects = sceneObjects;
        }

        public GameObject Create(Vector3 position)
        {
            // The prefab is loaded from the resources path on every call; this class keeps no
            // cached copy.
            var prefab = _assets.Load<GameObject>(PrefabPath);
            var tent = Object.Instantiate(prefab, position, Quaternion.identity);
            _sceneObjects.Own(tent.transform);
            // A prefab without a TentVisual gets one added, so callers can rely on
            // GetComponent<TentVisual> finding a component afterwards.
            var visual = tent.GetComponent<TentVisual>();
            if (visual == null)
            {
                visual = tent.AddComponent<TentVisual>();
            }

            // Runs whether the component came from the prefab or was just added.
            visual.Initialize();

            return tent;
        }
    }
}
