/*
 * Builds the gameplay camera from a prefab loaded through ResourcesAssetsLoader. The prefab root
 * must carry GameplayCameraFollow, otherwise Create throws InvalidOperationException naming the
 * path. The clone is passed through _sceneObjects.Own, and the instance it returns is bound to the
 * target and used from then on. Create returns its Camera with URP post-processing switched on.
 */
using System;
using _Project.Develop.Runtime.Infrastructure.Scopes;
using _Project.Develop.Runtime.Utilities.AssetsManagement;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace _Project.Develop.Runtime.Gameplay.Infrastructure
{
    public sealed class GameplayCameraFactory
    {
        private const string PrefabPath = "Prefab/Gameplay/GameplayCamera";
        private readonly ResourcesAssetsLoader _assets;
        private readonly SceneUnityObjects _sceneObjects;

        public GameplayCameraFactory(ResourcesAssetsLoader assets, SceneUnityObjects sceneObjects)
        {
            _assets = assets;
            _sceneObjects = sceneObjects;
        }

        public Camera Create(Transform target)
        {
            // The component is looked up on the loaded prefab before any instantiation, so a
            // prefab without it leaves nothing in the scene.
            if (!_assets.Load<GameObject>(PrefabPath).TryGetComponent(out GameplayCameraFollow prefab))
            {
                throw new InvalidOperationException(
                    $"'{PrefabPath}' requires GameplayCameraFollow.");
            }

            GameplayCameraFollow view = _sceneObjects.Own(
                UnityEngine.Object.Instantiate(prefab));
            view.Bind(target);
            // GetComponent cannot come back empty here, because GameplayCameraFollow requires a
            // Camera on the same object.
            Camera camera = view.GetComponent<Camera>();

            // GetUniversalAdditionalCameraData is the URP extension that holds per-camera
            // settings. Post-processing is enabled in code, so it does not depend on the prefab.
            camera.GetUniversalAdditionalCameraData().renderPostProcessing = true;
            return camera;
        }
    }
}
