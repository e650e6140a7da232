/*
 * Builds and starts the gameplay scene in three stages. ProcessRegistrations checks the scene
 * arguments, keeps the container and registers gameplay services. Initialize creates and grounds
 * the hero, spawns and binds the bag, and binds every scene object implementing IWorldBindable. It
 * then enables world controllers and monologues, creates the thermal danger view and camera, and,
 * for an orthographic camera, the starfield. Run enters Gameplay and starts game time and the
 * story; it relies on fields set in Initialize, which in turn needs the container from
 * ProcessRegistrations. Update ticks time, monologues and controllers each frame, and OnDestroy
 * shuts them down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using _Project.Develop.Runtime.Configs.Gameplay.Characters;
using _Project.Develop.Runtime.Gameplay.Audio;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Characters.Factories;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Gameplay.World;
using _Project.Develop.Runtime.Infrastructure;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Infrastructure.Scopes;
using _Project.Develop.Runtime.UI.Gameplay;
using _Project.Develop.Runtime.UI.Gameplay.Environment;
using _Project.Develop.Runtime.UI.Gameplay.Resources;
using _Project.Develop.Runtime.Utilities.AssetsManagement;
using _Project.Develop.Runtime.Utilities.ConfigsManagement;
using _Project.Develop.Runtime.Utilities.Controllers;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.SceneManagement;

using UnityEngine;
using UnityEngine.Tilemaps;

namespace _Project.Develop.Runtime.Gameplay.Infrastructure
{
    public class GameplaySceneBootstrap : SceneBootstrap
    {
        /// <summary>
        /// Created with the object so OnDestroy can dispose it even if Initialize never ran;
        /// HeroFactory also receives it.
        /// </summary>
        private ControllersUpdateService _controllersUpdateService = new();

        [SerializeField] private CommonInputUIBinding _uiInput;
        [SerializeField] private Transform _spawnPoint;
        [SerializeField] private Transform _bagSpawnPoint;

        private DIContainer _container;
        private GameplayInputArgs _inputArgs;

        private AppStateService _appState;
        private ICommonInput _input;
        private GameTimeController _gameTimeController;
        private RotatingStarfield _starfield;
        private StoryDirector _story;
        private MonologueService _monologues;

        public override void ProcessRegistrations(DIContainer container, IInputSceneArgs sceneArgs = null)
        {
            // Null arguments are accepted; any other type than GameplayInputArgs is rejected.
            if (sceneArgs != null && sceneArgs is not GameplayInputArgs)
                throw new ArgumentException("Expected GameplayInputArgs.", nameof(sceneArgs));

            _inputArgs = sceneArgs as GameplayInputArgs;

            _container = container;

            _appState = _container.Resolve<AppStateService>();
            _input = _container.Resolve<ICommonInput>();

            GameplayContextRegistrations.Process(_container);
        }

        public override IEnumerator Initialize()
        {
            Debug.Log("Инициализация игровой сцены");

            // The cast throws InvalidCastException if the registered ICommonInput is not a
            // CommonInputReader.
            _uiInput.Initialize((CommonInputReader)_input);

            _gameTimeController = _container.Resolve<GameTimeController>();
            CharacterFactory characterFactory = _container.Resolve<CharacterFactory>();
            CharacterControllerFactory characterControllerFactory = _container.Resolve<CharacterControllerFactory>();
            HeroFactory heroFactory = new HeroFactory(
                _controllersUpdateService,
                characterFactory,
                characterControllerFactory,
                _container.Resolve<SceneUnityObjects>());
            CharacterConfig heroConfig = _container.Resolve<ConfigsProviderService>().GetConfig<CharacterConfig>();
            GameplayAudioDirector audioDirector = _container.Resolve<GameplayAudioDirector>();
            // Assigned before heroFactory.Create runs.
            characterControllerFactory.HeroJumped = audioDirector.PlayJump;

            Character hero = heroFactory.Create(heroConfig, _spawnPoint.position);
            PlaceHeroOnGround(hero);
            _container.Resolve<HeroContext>().Bind(hero);

            // Loads the bag prefab from Resources, instantiates it and hands the instance to
            // SceneUnityObjects.Own.
            BagView bag = UnityEngine.Object.Instantiate(
                _container.Resolve<ResourcesAssetsLoader>().Load<BagView>("Prefab/Gameplay/HeroBag"));
            _container.Resolve<SceneUnityObjects>().Own(bag);
            // Without a bag spawn point, the bag starts 3 units right of and 0.5 units above the
            // hero's spawn point.
            bag.transform.position = _bagSpawnPoint != null
                ? _bagSpawnPoint.position
                : _spawnPoint.position + new Vector3(3f, 0.5f, 0f);
            // Bind leaves the bag free and falling from this position.
            _container.Resolve<HeroBag>().Bind(bag, hero);

            // Includes inactive objects. This runs after the hero and bag are bound to HeroContext
            // and HeroBag.
            foreach (IWorldBindable bindable in UnityEngine.Object
                .FindObjectsByType<MonoBehaviour>(FindObjectsInactive.Include, FindObjectsSortMode.None)
                .OfType<IWorldBindable>())
            {
                bindable.Bind(_container);
            }

            _story = _container.Resolve<StoryDirector>();
            _monologues = _container.Resolve<MonologueService>();
            CompositeController worldControllers = new(
                _story,
                audioDirector,
                _container.Resolve<VisionController>(),
                _container.Resolve<HudSloshController>(),
                _container.Resolve<DirectionHintController>());
            worldControllers.Enable();
            _monologues.Enable();
            ThermalDangerView.Create(
                _container.Resolve<GameplayUIRoot>(), _container.Resolve<HeroLifeService>(),
                _container.Resolve<TentService>(), _container.Resolve<HeroResources>(), _appState);

            _controllersUpdateService.Add(worldControllers, () => false);

            Camera gameplayCamera = _container.Resolve<GameplayCameraFactory>().Create(hero.transform);
            // The starfield sizes itself from orthographicSize, so it is only made for
            // orthographic cameras.
            if (gameplayCamera.orthographic)
                _starfield = new RotatingStarfield(
                    gameplayCamera,
                    hero.transform,
                    _container.Resolve<GameTimeService>());

            // Initialization finishes in a single step.
            yield break;
        }

        private static void PlaceHeroOnGround(Character hero)
        {
            Collider2D collider = hero.GetComponent<Collider2D>();

            if (collider == null)
                return;

            TilemapCollider2D[] tilemapColliders = UnityEngine.Object.FindObjectsByType<TilemapCollider2D>();

            for (int i = 0; i < tilemapColliders.Length; i++)
            {
                // Pending tilemap edits and transform changes are applied first so the raycast
                // sees the current colliders and hero position.
                if (tilemapColliders[i].hasTilemapChanges)
                    tilemapColliders[i].ProcessTilemapChanges();
            }

            Physics2D.SyncTransforms();

            // The distance from the hero's pivot down to its collider's bottom. For example, pivot
            // y 2 and bottom 1.5 give 0.5, so ground hit at y 0 puts the pivot at 0.5.
            float bottomOffset = hero.Position.y - collider.bounds.min.y;
            Vector2 rayOrigin = hero.Position + Vector3.up * 0.1f;
            // Casts from 0.1 above the pivot, downward for 30 units. If no hit qualifies, the hero
            // stays where it spawned.
            RaycastHit2D[] hits = Physics2D.RaycastAll(rayOrigin, Vector2.down, 30f);

            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit2D hit = hits[i];

                // Triggers and the hero's own colliders are skipped.
                if (hit.collider == null || hit.collider.isTrigger || hit.collider.transform.IsChildOf(hero.transform))
                    continue;

                // Surfaces steeper than normal.y 0.5 (about 60° from horizontal) are skipped.
                if (hit.normal.y < 0.5f)
                    continue;

                // The teleport is wrapped between BeginScriptedMotion and EndScriptedMotion.
                hero.BeginScriptedMotion();

                Vector3 spawnPosition = hero.Position;
                spawnPosition.y = hit.point.y + bottomOffset;
                hero.transform.position = spawnPosition;

                hero.EndScriptedMotion();
                return;
            }
        }

        public override void Run()
        {
            _appState.SetState(AppState.Gameplay);
            _gameTimeController.Enable();
            _story.Begin();
            Debug.Log("Игровая сцена запущена");
        }

        private void Update()
        {
            // The null checks cover frames before Initialize has assigned these fields.
            _gameTimeController?.Update(Time.deltaTime);
            _monologues?.Update(Time.deltaTime);
            _controllersUpdateService?.Update(Time.deltaTime);
        }

        /// <summary>
        /// Runs after every Update of the frame.
        /// </summary>
        private void LateUpdate() => _starfield?.Refresh();

        private void OnDestroy()
        {
            _starfield?.Dispose();
            _monologues?.Disable();
            _controllersUpdateService.Dispose();
        }
    }
}
