/*
 * Loads every config and collects them in one dictionary keyed by config type. The dictionary goes
 * to the callback in a single call, after all loads. Each load is synchronous, and the method is
 * an iterator only to fit the coroutine interface, so its body runs when the caller first advances
 * it and ends in that step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _Project.Develop.Runtime.Configs;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Configs.Gameplay.Characters;
using _Project.Develop.Runtime.Utilities.AssetsManagement;
using UnityEngine;

namespace _Project.Develop.Runtime.Utilities.ConfigsManagement
{
    /// <summary>
    /// Loads every config from Resources. Each path is "Configs/" followed by the config's folder
    /// under Configs and its class name; a missing config throws in the assets loader, so the load
    /// stops before any config is handed on.
    /// </summary>
    public class ResourcesConfigsLoader : IConfigsLoader
    {
        private readonly ResourcesAssetsLoader _resourcesAssetsLoader;

        public ResourcesConfigsLoader(ResourcesAssetsLoader resourcesAssetsLoader)
        {
            _resourcesAssetsLoader = resourcesAssetsLoader;
        }

        public IEnumerator LoadAsync(Action<Dictionary<Type, object>> onConfigsLoaded)
        {
            // A new dictionary per call, so a repeated load hands on a separate set rather than
            // adding to the last one.
            Dictionary<Type, object> configs = new Dictionary<Type, object>();

            Load<GameSettingsConfig>(configs, "Configs/GameSettingsConfig");
            Load<ComicConfig>(configs, "Configs/ComicConfig");
            Load<CharacterConfig>(configs, "Configs/Gameplay/Characters/CharacterConfig");
            Load<DayScheduleConfig>(configs, "Configs/Gameplay/DayScheduleConfig");
            Load<GameTimeConfig>(configs, "Configs/Gameplay/GameTimeConfig");
            Load<GameplayAudioConfig>(configs, "Configs/Gameplay/GameplayAudioConfig");
            Load<HeroDeathConfig>(configs, "Configs/Gameplay/HeroDeathConfig");
            Load<HeroMobilityConfig>(configs, "Configs/Gameplay/HeroMobilityConfig");
            Load<HeroSurvivalConfig>(configs, "Configs/Gameplay/HeroSurvivalConfig");
            Load<InteractionConfig>(configs, "Configs/Gameplay/InteractionConfig");
            Load<StoryConfig>(configs, "Configs/Gameplay/StoryConfig");

            // Called once with all eleven configs. ConfigsProviderService then copies them over
            // any it already holds of the same type.
            onConfigsLoaded(configs);
            yield break;
        }

        private void Load<TConfig>(Dictionary<Type, object> configs, string resourcesPath) where TConfig : ScriptableObject
        {
            // Dictionary.Add throws on a duplicate key, so each config type can be loaded only
            // once per call.
            configs.Add(typeof(TConfig), _resourcesAssetsLoader.Load<TConfig>(resourcesPath));
        }
    }
}
