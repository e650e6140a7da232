/*
 * Registers the project-wide services in the DI container as singletons, each built by a factory
 * that resolves its own dependencies from the same container. Prefab-based services (coroutine
 * performer, loading screen, audio) are loaded from Resources, instantiated and handed to
 * ProjectUnityObjects, while plain services are constructed directly. The save system is assembled
 * from a JSON serializer, a key map and a file repository, and the settings data provider is tied
 * to the settings service.
 */
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Utilities.Audio;
using _Project.Develop.Runtime.Utilities.AssetsManagement;
using _Project.Develop.Runtime.Utilities.ConfigsManagement;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.DataManagement;
using _Project.Develop.Runtime.Utilities.DataManagement.DataProviders;
using _Project.Develop.Runtime.Utilities.DataManagement.DataRepository;
using _Project.Develop.Runtime.Utilities.DataManagement.KeysStorage;
using _Project.Develop.Runtime.Utilities.DataManagement.Serializers;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.Settings;
using _Project.Develop.Runtime.Utilities.Foundation.Text;
using _Project.Develop.Runtime.Utilities.Localization;
using _Project.Develop.Runtime.UI;
using _Project.Develop.Runtime.UI.Core;
using _Project.Develop.Runtime.UI.LoadingScreen;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using _Project.Develop.Runtime.Infrastructure.Scopes;
using _Project.Develop.Runtime.Infrastructure.DI;
using UnityEngine;

namespace _Project.Develop.Runtime.Infrastructure.EntryPoint
{
    public class ProjectContextRegistrations
    {
        public static void Process(DIContainer container, string saveDirectory = null)
        {
            // ProjectUnityObjects is registered first and marked NonLazy; the prefab factories
            // below pass their instances to it.
            container.RegisterAsSingle(_ => new ProjectUnityObjects()).NonLazy();
            // AppStateService gets the shared input reader, so each state change switches that
            // reader's mode.
            container.RegisterAsSingle(c => new AppStateService(c.Resolve<ICommonInput>()));
            container.RegisterAsSingle<ITextLocalizer>(_ => new GameTextLocalizer()).NonLazy();

            // These are registered under their interfaces, so consumers resolve
            // ICoroutinesPerformer and ILoadingScreen rather than the concrete MonoBehaviour
            // types.
            container.RegisterAsSingle<ICoroutinesPerformer>(CreateCoroutinesPerformer);
            container.RegisterAsSingle<ILoadingScreen>(CreateLoadingScreen);

            container.RegisterAsSingle(CreateConfigsProviderService);
            container.RegisterAsSingle(CreateResourcesAssetsLoader);

            container.RegisterAsSingle(CreateSceneSwitcherService);
            container.RegisterAsSingle(CreateSceneLoaderService);

            container.RegisterAsSingle(CreateSettingsService);
            container.RegisterAsSingle(CreateAudioService);
            // The input reader is NonLazy as well, and it is the same instance that
            // AppStateService receives.
            container.RegisterAsSingle<ICommonInput>(CreateCommonInputReader).NonLazy();

            // Registered under ISaveLoadService, which is the key both data providers use to
            // resolve it.
            container.RegisterAsSingle<ISaveLoadService>(CreateSaveLoadService);
            container.RegisterAsSingle(CreateSettingsDataProvider);
            container.RegisterAsSingle(CreatePlayerDataProvider);
            
            container.RegisterAsSingle(CreateProjectPresentersFactory);
            container.RegisterAsSingle(CreateViewsFactory);
        }

        private static CoroutinesPerformer CreateCoroutinesPerformer(DIContainer container)
        {
            CoroutinesPerformer prefab = container.Resolve<ResourcesAssetsLoader>().Load<CoroutinesPerformer>("Utilities/CoroutinesPerformer");
            // The factory loads the prefab by its Resources path, instantiates a copy and returns
            // what ProjectUnityObjects.Own hands back, so the scene object is held by the
            // project-wide holder.
            return container.Resolve<ProjectUnityObjects>().Own(Object.Instantiate(prefab));
        }

        private static StandardLoadingScreen CreateLoadingScreen(DIContainer container)
        {
            StandardLoadingScreen prefab = container.Resolve<ResourcesAssetsLoader>().Load<StandardLoadingScreen>("Utilities/StandardLoadingScreen");
            // The loading screen is built the same way, from the Utilities/StandardLoadingScreen
            // path.
            return container.Resolve<ProjectUnityObjects>().Own(Object.Instantiate(prefab));
        }

        private static ConfigsProviderService CreateConfigsProviderService(DIContainer container)
        {
            ResourcesConfigsLoader resourcesConfigsLoader = new ResourcesConfigsLoader(container.Resolve<ResourcesAssetsLoader>());

            // ConfigsProviderService takes an array of loaders; here the array holds only the
            // Resources-based one, which is built on the shared ResourcesAssetsLoader.
            IConfigsLoader[] configsLoaders = { resourcesConfigsLoader };

            return new ConfigsProviderService(configsLoaders);
        }

        private static ResourcesAssetsLoader CreateResourcesAssetsLoader(DIContainer container)
        {
            return new ResourcesAssetsLoader();
        }

        private static SceneSwitcherService CreateSceneSwitcherService(DIContainer container)
        {
            // The scene switcher receives the container itself along with its services, so each
            // scene's container can be made a child of it.
            return new SceneSwitcherService(container.Resolve<SceneLoaderService>(), container.Resolve<ILoadingScreen>(), container, container.Resolve<AppStateService>());
        }

        private static SceneLoaderService CreateSceneLoaderService(DIContainer container)
        {
            return new SceneLoaderService();
        }

        private static SettingsService CreateSettingsService(DIContainer container)
        {
            // SettingsService depends on both configs and AudioService, so resolving it also
            // instantiates the audio prefab.
            return new SettingsService(container.Resolve<ConfigsProviderService>(), container.Resolve<AudioService>());
        }
        
        private static AudioService CreateAudioService(DIContainer container)
        {
            // Uses the same prefab pattern as the coroutine performer, with the
            // Utilities/AudioService path.
            AudioService prefab = container.Resolve<ResourcesAssetsLoader>().Load<AudioService>("Utilities/AudioService");
            return container.Resolve<ProjectUnityObjects>().Own(Object.Instantiate(prefab));
        }

        private static CommonInputReader CreateCommonInputReader(DIContainer container)
        {
            return new CommonInputReader();
        }

        private static SaveLoadService CreateSaveLoadService(DIContainer container)
        {
            ISerializer serializer = new JsonSerializer();
            IDataKeysStorage keysStorage = new MapDataKeysStorage();
            // In the editor, save files go under Application.dataPath; in builds they go under
            // Application.persistentDataPath. The files use the json extension.
            IDataRepository dataRepository = new LocalFileDataRepository(Application.isEditor ? Application.dataPath : Application.persistentDataPath, "json");
            
            return new SaveLoadService(serializer, keysStorage, dataRepository);
        }

        private static SettingsDataProvider CreateSettingsDataProvider(DIContainer container)
        {
            SettingsDataProvider settingsDataProvider = new SettingsDataProvider(container.Resolve<ISaveLoadService>(), container.Resolve<ConfigsProviderService>());
            SettingsService settingsService = container.Resolve<SettingsService>();
            
            // The settings service is registered as both a reader and a writer of this provider's
            // data.
            settingsDataProvider.RegisterReader(settingsService);
            settingsDataProvider.RegisterWriter(settingsService);
            
            return settingsDataProvider;
        }

        private static PlayerDataProvider CreatePlayerDataProvider(DIContainer container)
        {
            return new PlayerDataProvider(container.Resolve<ISaveLoadService>(), container.Resolve<ConfigsProviderService>());
        }

        private static ViewsFactory CreateViewsFactory(DIContainer container)
        {
            // Views are created from assets through the shared Resources loader.
            return new ViewsFactory(container.Resolve<ResourcesAssetsLoader>());
        }

        private static ProjectPresentersFactory CreateProjectPresentersFactory(DIContainer container)
        {
            // The presenters factory receives the container itself, so it can resolve services
            // when it creates presenters.
            return new ProjectPresentersFactory(container);
        }
    }
}
