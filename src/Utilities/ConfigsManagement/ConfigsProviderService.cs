using System;
using System.Collections;
using System.Collections.Generic;

namespace _Project.Develop.Runtime.Utilities.ConfigsManagement
{
    /// <summary>
    /// Gathers the configs of every loader, keyed by config type. A later loader's config replaces
    /// an earlier one of the same type.
    /// </summary>
    public class ConfigsProviderService
    {
        private readonly Dictionary<Type, object> _configs = new Dictionary<Type, object>();
        private readonly IConfigsLoader[] _configsLoaders;

        public ConfigsProviderService(IConfigsLoader[] configsLoaders)
        {
            _configsLoaders = configsLoaders;
        }

        /// <summary>
        /// Runs as a coroutine; GetConfig works once it has finished.
        /// </summary>
        public IEnumerator LoadAsync()
        {
            foreach (IConfigsLoader configsLoader in _configsLoaders)
                yield return configsLoader.LoadAsync(OnConfigsLoaded);
        }

        public T GetConfig<T>() => (T)_configs[typeof(T)];

        private void OnConfigsLoaded(Dictionary<Type, object> configs)
        {
            foreach (KeyValuePair<Type, object> config in configs)
                _configs[config.Key] = config.Value;
        }
    }
}
