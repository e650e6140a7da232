using System;
using System.Collections.Generic;

namespace _Project.Develop.Runtime.Utilities.DataManagement.KeysStorage
{
    /// <summary>
    /// A fixed map from data type to key. A type missing from the map cannot be stored.
    /// </summary>
    public class MapDataKeysStorage : IDataKeysStorage
    {
        private readonly Dictionary<Type, string> _keys = new Dictionary<Type, string>
        {
            { typeof(SettingsData), "SettingsData" },
            { typeof(PlayerData), "PlayerData" }
        };

        public string GetKeyFor<TData>() where TData : ISaveData => _keys[typeof(TData)];
    }
}
