using _Project.Develop.Runtime.Utilities.AssetsManagement;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Core
{
    /// <summary>
    /// Creates views from their prefabs in Resources. The prefab of a view is found at "UI/" plus
    /// its ViewIDs value, for example "UI/SettingsPopup".
    /// </summary>
    public class ViewsFactory
    {
        private const string ViewsFolder = "UI/";

        private readonly ResourcesAssetsLoader _assetsLoader;

        public ViewsFactory(ResourcesAssetsLoader assetsLoader)
        {
            _assetsLoader = assetsLoader;
        }

        /// <summary>
        /// A missing prefab throws from the loader, so a view is never returned as null.
        /// </summary>
        public TView Create<TView>(string viewId, Transform parent) where TView : MonoBehaviour, IView
        {
            TView prefab = _assetsLoader.Load<TView>(ViewsFolder + viewId);
            return Object.Instantiate(prefab, parent);
        }
    }
}
