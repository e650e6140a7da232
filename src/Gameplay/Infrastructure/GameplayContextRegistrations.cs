/*
 * Builds the gameplay scene's object graph by registering factory lambdas on a DIContainer. The
 * hero state holders, the configs read from ConfigsProviderService, the gameplay services and the
 * UI presenters are each registered under one type, and each lambda resolves its own dependencies
 * when it runs. Many services share the same HeroInventory, HeroBag, HeroResources, TentService
 * and GameTimeService instances resolved from the container. Every presenter and controller looks
 * up its view inside one GameplayUIRoot, which is instantiated from a prefab. Lambdas resolve
 * types registered further down, so nothing may be resolved until Process has returned.
 */
using System;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Characters.Factories;
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Gameplay.Dust;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Interaction;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Gameplay.Audio;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Infrastructure.Scopes;
using _Project.Develop.Runtime.UI.Gameplay;
using _Project.Develop.Runtime.UI.Gameplay.Clock;
using _Project.Develop.Runtime.UI.Gameplay.Death;
using _Project.Develop.Runtime.UI.Gameplay.Dialogue;
using _Project.Develop.Runtime.UI.Gameplay.Environment;
using _Project.Develop.Runtime.UI.Gameplay.Interaction;
using _Project.Develop.Runtime.UI.Gameplay.Resources;
using _Project.Develop.Runtime.UI.Gameplay.Subtitles;
using _Project.Develop.Runtime.UI.Core;
using _Project.Develop.Runtime.Utilities.AssetsManagement;
using _Project.Develop.Runtime.Utilities.ConfigsManagement;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.Input.Contracts;
using _Project.Develop.Runtime.Utilities.Audio;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using _Project.Develop.Runtime.UI;

namespace _Project.Develop.Runtime.Gameplay.Infrastructure
{
    /// <summary>
    /// Holds only static members; Process is its single public entry point and the private Create
    /// methods serve as factory delegates for it.
    /// </summary>
    public class GameplayContextRegistrations
    {
        /// <summary>
        /// Registration order here does not follow dependency order. For example, HeroLifeService
        /// at the HeroLifeService entry resolves HeroResources and HeroSurvivalConfig, which are
        /// registered later. The container must also already supply ConfigsProviderService,
        /// AppStateService, ResourcesAssetsLoader, ICommonInput, SceneSwitcherService,
        /// ICoroutinesPerformer, AudioService, ViewsFactory and ProjectPresentersFactory, because
        /// this method resolves them but never registers them.
        /// </summary>
        public static void Process(DIContainer container)
        {
            // SceneUnityObjects is shared by the camera factory, TentFactory,
            // GameplayAudioDirector and CreateUIRoot, which passes the instantiated UI root
            // through its Own method.
            container
                .RegisterAsSingle(_ => new SceneUnityObjects())
                .NonLazy();

            container
                .RegisterAsSingle(_ => new DialogueState())
                .NonLazy();

            // One InteractionState instance is handed to CharacterControllerFactory,
            // InteractionPresenter and StoryDirector, so all three work on the same state.
            container
                .RegisterAsSingle(_ => new InteractionState());

            container
                .RegisterAsSingle(_ => new HeroContext());

            container
                .RegisterAsSingle(_ => new HeroInventory());

            container
                .RegisterAsSingle(_ => new HeroEnvironment());

            container
                .RegisterAsSingle(_ => new HeroBag());

            container
                .RegisterAsSingle(_ => new HeroLandingEvents());

            container
                .RegisterAsSingle(_ => new DustCollectionState());

            container
                .RegisterAsSingle(_ => new HintService());

            // Configs are registered by returning the loaded config object, so later lambdas can
            // obtain them with Resolve<HeroMobilityConfig>() and similar calls instead of going
            // back to ConfigsProviderService.
            container
                .RegisterAsSingle(c =>
                    c.Resolve<ConfigsProviderService>().GetConfig<HeroMobilityConfig>());

            container
                .RegisterAsSingle(c =>
                    c.Resolve<ConfigsProviderService>().GetConfig<StoryConfig>());

            container
                .RegisterAsSingle(c =>
                    c.Resolve<ConfigsProviderService>().GetConfig<GameplayAudioConfig>());

            // ICharacterInput is resolved through its interface registration further down, so this
            // needs the explicit type argument on that entry.
            container
                .RegisterAsSingle(c => new MonologueService(
                    c.Resolve<StoryConfig>(),
                    c.Resolve<HeroInventory>(),
                    c.Resolve<ICharacterInput>(),
                    c.Resolve<AppStateService>()));

            container
                .RegisterAsSingle(c =>
                    c.Resolve<ConfigsProviderService>().GetConfig<InteractionConfig>());

            // Takes DialogueState and HeroEnvironment along with the time, schedule and resource
            // services. VictoryService, DeathScreenPresenter and GameplayAudioDirector all resolve
            // this same instance.
            container
                 .RegisterAsSingle(c => new HeroLifeService(
                    c.Resolve<GameTimeService>(),
                    c.Resolve<DayScheduleService>(),
                    c.Resolve<AppStateService>(),
                    c.Resolve<DialogueState>(),
                    c.Resolve<HeroResources>(),
                    c.Resolve<HeroEnvironment>(),
                    c.Resolve<HeroSurvivalConfig>()))
                .NonLazy();

            // The explicit ICharacterInput type argument keys the entry by the interface. Without
            // it, C# would infer CharacterInputReader from the lambda, and every
            // Resolve<ICharacterInput>() in this method would fail to match.
            container
                .RegisterAsSingle<ICharacterInput>(c =>
                    new CharacterInputReader(c.Resolve<ICommonInput>()))
                .NonLazy();

            container
                .RegisterAsSingle(_ => new CharacterFactory());

            container
                .RegisterAsSingle<GameplayCameraFactory>(c =>
                    new GameplayCameraFactory(
                        c.Resolve<ResourcesAssetsLoader>(),
                        c.Resolve<SceneUnityObjects>()));

            // Registered after HeroLifeService and HeroResources, which already resolve it. This
            // only works because resolution happens later.
            container
                .RegisterAsSingle(c =>
                    c.Resolve<ConfigsProviderService>().GetConfig<HeroSurvivalConfig>());

            container
                .RegisterAsSingle(c => new HeroResources(
                    c.Resolve<HeroSurvivalConfig>(),
                    c.Resolve<GameTimeService>(),
                    c.Resolve<HeroInventory>()))
                .NonLazy();

            container
                .RegisterAsSingle(c => new TentFactory(
                    c.Resolve<ResourcesAssetsLoader>(),
                    c.Resolve<SceneUnityObjects>()));

            container
                .RegisterAsSingle(c => new TentService(
                    c.Resolve<TentFactory>(),
                    c.Resolve<HeroResources>(),
                    c.Resolve<GameTimeService>(),
                    c.Resolve<HeroSurvivalConfig>(),
                    c.Resolve<DayScheduleService>(),
                    c.Resolve<HeroInventory>(),
                    c.Resolve<HeroBag>(),
                    c.Resolve<HeroContext>()));

            container
                .RegisterAsSingle(c => new HeroMobilityService(
                    c.Resolve<HeroMobilityConfig>(),
                    c.Resolve<HeroResources>(),
                    c.Resolve<HeroBag>()));

            // The controller factory receives the widest set of shared state, so every controller
            // it builds sees the same resources, inventory, bag, tent and dust-collection objects
            // as StoryDirector and the presenters.
            container
                .RegisterAsSingle(c => new CharacterControllerFactory(
                    c.Resolve<ICharacterInput>(),
                    c.Resolve<TentService>(),
                    c.Resolve<DialogueState>(),
                    c.Resolve<InteractionState>(),
                    c.Resolve<InteractionConfig>(),
                    c.Resolve<HeroResources>(),
                    c.Resolve<GameTimeService>(),
                    c.Resolve<HeroMobilityService>(),
                    c.Resolve<HeroInventory>(),
                    c.Resolve<HeroBag>(),
                    c.Resolve<HeroLandingEvents>(),
                    c.Resolve<HeroSurvivalConfig>(),
                    c.Resolve<DayScheduleService>(),
                    c.Resolve<DustCollectionState>(),
                    c.Resolve<HintService>()));

            // Method groups such as CreateGameTimeService are passed as the factory delegate in
            // place of an inline lambda.
            container
                .RegisterAsSingle(CreateGameTimeService);

            container
                .RegisterAsSingle(c => new GameTimeController(
                    c.Resolve<GameTimeService>(),
                    c.Resolve<AppStateService>(),
                    c.Resolve<HeroInventory>(),
                    c.Resolve<HeroSurvivalConfig>()))
                .NonLazy();

            container
                .RegisterAsSingle(CreateDayScheduleService)
                .NonLazy();

            // Every FindInUI call and every view lookup resolves GameplayUIRoot, so each
            // presenter's view must be a descendant of this prefab instance.
            container
                .RegisterAsSingle(CreateUIRoot)
                .NonLazy();

            container
                .RegisterAsSingle(CreateGameClockPresenter)
                .NonLazy();

            container
                .RegisterAsSingle(CreateHeroResourcesPresenter)
                .NonLazy();

            container
                .RegisterAsSingle(CreateInteractionPresenter)
                .NonLazy();

            container
                .RegisterAsSingle(CreateDialoguePresenter)
                .NonLazy();

            container
                .RegisterAsSingle(CreateDeathScreenPresenter)
                .NonLazy();

            container
                .RegisterAsSingle(CreateSubtitlePresenter)
                .NonLazy();

            container
                .RegisterAsSingle(CreateHintPresenter)
                .NonLazy();

            container
                .RegisterAsSingle(CreateScreenTintPresenter)
                .NonLazy();

            container
                .RegisterAsSingle(CreateRestOverlayPresenter)
                .NonLazy();

            // These three controllers are registered without NonLazy, unlike the presenters above.
            container
                .RegisterAsSingle(CreateVisionController);

            container
                .RegisterAsSingle(CreateHudSloshController);

            container
                .RegisterAsSingle(CreateDirectionHintController);

            // VictoryService resolves MonologueService and HeroLifeService. GameplayAudioDirector
            // in turn resolves VictoryService, so this entry must exist before that director is
            // resolved.
            container
                .RegisterAsSingle(c => new VictoryService(
                    c.Resolve<AppStateService>(),
                    c.Resolve<MonologueService>(),
                    c.Resolve<SceneSwitcherService>(),
                    c.Resolve<ICoroutinesPerformer>(),
                    c.Resolve<HeroLifeService>()));

            container
                .RegisterAsSingle(c => new StoryDirector(
                    c.Resolve<MonologueService>(),
                    c.Resolve<StoryConfig>(),
                    c.Resolve<HeroInventory>(),
                    c.Resolve<HeroResources>(),
                    c.Resolve<HeroBag>(),
                    c.Resolve<HeroLandingEvents>(),
                    c.Resolve<DustCollectionState>(),
                    c.Resolve<TentService>(),
                    c.Resolve<DayScheduleService>(),
                    c.Resolve<GameTimeService>(),
                    c.Resolve<AppStateService>(),
                    c.Resolve<HintService>(),
                    c.Resolve<HeroContext>(),
                    c.Resolve<InteractionState>()))
                .NonLazy();

            // Audio reactions are driven from the same shared state objects that StoryDirector and
            // the controllers use, including VictoryService and HeroLifeService.
            container
                .RegisterAsSingle(c => new GameplayAudioDirector(
                    c.Resolve<GameplayAudioConfig>(),
                    c.Resolve<AudioService>(),
                    c.Resolve<SceneUnityObjects>(),
                    c.Resolve<HeroContext>(),
                    c.Resolve<HeroBag>(),
                    c.Resolve<HeroInventory>(),
                    c.Resolve<HeroLandingEvents>(),
                    c.Resolve<DustCollectionState>(),
                    c.Resolve<TentService>(),
                    c.Resolve<DayScheduleService>(),
                    c.Resolve<MonologueService>(),
                    c.Resolve<VictoryService>(),
                    c.Resolve<HeroResources>(),
                    c.Resolve<AppStateService>(),
                    c.Resolve<HeroLifeService>()))
                .NonLazy();

            container
                .RegisterAsSingle(CreateGameplayPresentersFactory);

            container
                .RegisterAsSingle(CreatePopupService);

            // The pause service resolves GameplayPopupService, which resolves
            // GameplayPresentersFactory and the UI root. All three entries above must be present
            // when this one is resolved.
            container
                .RegisterAsSingle(CreateGameplayPauseService)
                .NonLazy();

        }

        /// <summary>
        /// Shared lookup for a required view component under the UI root; on failure it throws
        /// instead of returning null.
        /// </summary>
        private static T FindInUI<T>(DIContainer container) where T : UnityEngine.Component
        {
            // Passing true to GetComponentInChildren also searches inactive children, so views
            // that start hidden are still found.
            T view = container.Resolve<GameplayUIRoot>().GetComponentInChildren<T>(true);
            // The message names the missing type. For example, FindInUI<HintView> with no HintView
            // under the root throws "GameplayUIRoot requires HintView.".
            if (view == null)
                throw new InvalidOperationException(
                    $"GameplayUIRoot requires {typeof(T).Name}.");
            return view;
        }

        /// <summary>
        /// Subtitles are fed by MonologueService, the same instance StoryDirector and
        /// VictoryService use.
        /// </summary>
        private static SubtitlePresenter CreateSubtitlePresenter(DIContainer container)
        {
            return new SubtitlePresenter(
                container.Resolve<MonologueService>(),
                FindInUI<SubtitleView>(container));
        }

        private static HintPresenter CreateHintPresenter(DIContainer container)
        {
            return new HintPresenter(
                container.Resolve<HintService>(),
                FindInUI<HintView>(container));
        }

        /// <summary>
        /// Tint depends on both the day schedule and HeroEnvironment, so either one can drive the
        /// screen colour.
        /// </summary>
        private static ScreenTintPresenter CreateScreenTintPresenter(DIContainer container)
        {
            return new ScreenTintPresenter(
                container.Resolve<DayScheduleService>(),
                FindInUI<ScreenTintView>(container),
                container.Resolve<HeroEnvironment>());
        }

        private static RestOverlayPresenter CreateRestOverlayPresenter(DIContainer container)
        {
            return new RestOverlayPresenter(
                container.Resolve<TentService>(),
                container.Resolve<GameTimeService>(),
                FindInUI<RestOverlayView>(container));
        }

        /// <summary>
        /// VisionHoleGraphic must be a component under the UI root, or FindInUI throws when this
        /// controller is first resolved.
        /// </summary>
        private static VisionController CreateVisionController(DIContainer container)
        {
            return new VisionController(
                container.Resolve<HeroEnvironment>(),
                container.Resolve<HeroContext>(),
                FindInUI<VisionHoleGraphic>(container),
                container.Resolve<HeroResources>(),
                container.Resolve<AppStateService>(),
                container.Resolve<HeroSurvivalConfig>());
        }

        /// <summary>
        /// Uses the same HeroResourcesView lookup as CreateHeroResourcesPresenter, so both act on
        /// the first HeroResourcesView found under the root.
        /// </summary>
        private static HudSloshController CreateHudSloshController(DIContainer container)
        {
            return new HudSloshController(
                container.Resolve<HeroContext>(),
                FindInUI<HeroResourcesView>(container));
        }

        private static DirectionHintController CreateDirectionHintController(DIContainer container)
        {
            return new DirectionHintController(
                container.Resolve<HeroContext>(),
                container.Resolve<HeroInventory>(),
                FindInUI<DirectionHintView>(container),
                container.Resolve<TentService>());
        }

        /// <summary>
        /// HeroDeathConfig is read straight from ConfigsProviderService here, because it has no
        /// container registration of its own in Process. The lookup and throw repeat FindInUI's
        /// logic inline with a fixed message.
        /// </summary>
        private static DeathScreenPresenter CreateDeathScreenPresenter(DIContainer container)
        {
            var view = container.Resolve<GameplayUIRoot>()
                .GetComponentInChildren<DeathScreenView>(true);
            if (view == null)
                throw new InvalidOperationException("GameplayUIRoot requires DeathScreenView.");

            return new DeathScreenPresenter(
                container.Resolve<HeroLifeService>(),
                view,
                container.Resolve<ConfigsProviderService>().GetConfig<HeroDeathConfig>(),
                container.Resolve<SceneSwitcherService>(),
                container.Resolve<ICoroutinesPerformer>(),
                container.Resolve<HeroContext>(),
                container.Resolve<TentService>());
        }

        /// <summary>
        /// InteractionConfig comes from its container registration, and ICommonInput is passed
        /// directly, not the ICharacterInput wrapper.
        /// </summary>
        private static InteractionPresenter CreateInteractionPresenter(DIContainer container)
        {
            var view = container.Resolve<GameplayUIRoot>()
                .GetComponentInChildren<InteractionView>(true);
            if (view == null)
                throw new InvalidOperationException("GameplayUIRoot requires InteractionView.");

            return new InteractionPresenter(
                container.Resolve<InteractionState>(),
                view,
                container.Resolve<InteractionConfig>(),
                container.Resolve<ICommonInput>());
        }

        private static DialoguePresenter CreateDialoguePresenter(DIContainer container)
        {
            var view = container.Resolve<GameplayUIRoot>()
                .GetComponentInChildren<DialogueView>(true);
            if (view == null)
                throw new InvalidOperationException("GameplayUIRoot requires DialogueView.");

            return new DialoguePresenter(
                container.Resolve<DialogueState>(),
                view);
        }

        /// <summary>
        /// The exception message here says "a HeroResourcesView", so it differs slightly from
        /// FindInUI's format.
        /// </summary>
        private static HeroResourcesPresenter CreateHeroResourcesPresenter(DIContainer container)
        {
            var view = container.Resolve<GameplayUIRoot>()
                .GetComponentInChildren<HeroResourcesView>(true);
            if (view == null)
                throw new InvalidOperationException("GameplayUIRoot requires a HeroResourcesView.");

            return new HeroResourcesPresenter(
                container.Resolve<HeroResources>(),
                view);
        }

        private static GameClockPresenter CreateGameClockPresenter(DIContainer container)
        {
            var view = container.Resolve<GameplayUIRoot>()
                .GetComponentInChildren<GameClockView>(true);
            if (view == null)
                throw new InvalidOperationException("GameplayUIRoot requires a GameClockView.");

            return new GameClockPresenter(
                container.Resolve<GameTimeService>(),
                view);
        }

        /// <summary>
        /// The start time comes from config.CreateStartDateTime(), and the rate
        /// GameSecondsPerRealSecond is passed to the service unchanged.
        /// </summary>
        private static GameTimeService CreateGameTimeService(DIContainer container)
        {
            GameTimeConfig config = container.Resolve<ConfigsProviderService>().GetConfig<GameTimeConfig>();
            return new GameTimeService(
                config.CreateStartDateTime(),
                config.GameSecondsPerRealSecond);
        }

        /// <summary>
        /// Builds the schedule on the same GameTimeService instance the clock presenter and
        /// controllers use, so the periods in config.Periods are measured against that one clock.
        /// </summary>
        private static DayScheduleService CreateDayScheduleService(DIContainer container)
        {
            DayScheduleConfig config = container.Resolve<ConfigsProviderService>().GetConfig<DayScheduleConfig>();
            return new DayScheduleService(
                container.Resolve<GameTimeService>(),
                config.Periods);
        }

        private static GameplayPauseService CreateGameplayPauseService(DIContainer container)
        {
            return new GameplayPauseService(
                container.Resolve<ICommonInput>(),
                container.Resolve<AppStateService>(),
                container.Resolve<GameplayPopupService>(),
                container.Resolve<SceneSwitcherService>(),
                container.Resolve<ICoroutinesPerformer>());
        }

        /// <summary>
        /// Receives the container itself, so presenters it creates can be resolved after Process
        /// has finished registering.
        /// </summary>
        private static GameplayPresentersFactory CreateGameplayPresentersFactory(DIContainer container)
        {
            return new GameplayPresentersFactory(container);
        }

        /// <summary>
        /// Loads the prefab through ResourcesAssetsLoader at "UI/Gameplay/GameplayUIRoot",
        /// instantiates a copy, and returns the value from SceneUnityObjects.Own, which is typed
        /// GameplayUIRoot.
        /// </summary>
        private static GameplayUIRoot CreateUIRoot(DIContainer container)
        {
            var gameplayUIRootPrefab =
                container.Resolve<ResourcesAssetsLoader>().Load<GameplayUIRoot>("UI/Gameplay/GameplayUIRoot");

            return container
                .Resolve<SceneUnityObjects>()
                .Own(UnityEngine.Object.Instantiate(gameplayUIRootPrefab));
        }

        /// <summary>
        /// Combines the gameplay presenters factory and the shared UI root with the views and
        /// presenters factories resolved from the container.
        /// </summary>
        private static GameplayPopupService CreatePopupService(DIContainer container)
        {
            return new GameplayPopupService(
                container.Resolve<ViewsFactory>(),
                container.Resolve<ProjectPresentersFactory>(),
                container.Resolve<GameplayPresentersFactory>(),
                container.Resolve<GameplayUIRoot>());
        }
    }
}
