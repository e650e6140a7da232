using System.Collections.Generic;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Utilities.ConfigsManagement;
using UnityEngine;

namespace _Project.Develop.Runtime.Utilities.DataManagement.DataProviders
{
    /// <summary>
    /// Loads one data type into its registered readers and saves what its registered writers put
    /// into it. When no valid save exists, the readers get the origin data built from the configs.
    /// </summary>
    public abstract class DataProvider<TData> where TData : class, ISaveData
    {
        private readonly ISaveLoadService _saveLoadService;
        private readonly ConfigsProviderService _configsProviderService;
        private readonly List<IDataReader<TData>> _readers = new List<IDataReader<TData>>();
        private readonly List<IDataWriter<TData>> _writers = new List<IDataWriter<TData>>();

        private TData _data;

        protected DataProvider(ISaveLoadService saveLoadService, ConfigsProviderService configsProviderService)
        {
            _saveLoadService = saveLoadService;
            _configsProviderService = configsProviderService;
        }

        public void RegisterReader(IDataReader<TData> reader)
        {
            _readers.Add(reader);
        }

        public void RegisterWriter(IDataWriter<TData> writer)
        {
            _writers.Add(writer);
        }

        /// <summary>
        /// A missing save falls back to the origin data quietly; a corrupt or unreadable one falls
        /// back with a warning. The configs must be loaded first.
        /// </summary>
        public async Task LoadAsync()
        {
            LoadResult<TData> result = await _saveLoadService.LoadAsync<TData>(IsValid);

            if (result.Status == LoadStatus.Success)
            {
                _data = result.Data;
            }
            else
            {
                if (result.Status != LoadStatus.NotFound)
                    Debug.LogWarning($"{typeof(TData).Name} was not loaded ({result.Status}: {result.Error}), the defaults are used.");

                _data = GetOriginData(_configsProviderService);
            }

            foreach (IDataReader<TData> reader in _readers)
                reader.ReadFrom(_data);
        }

        /// <summary>
        /// Writers fill the loaded data, or the origin data if nothing was loaded, and that is
        /// saved.
        /// </summary>
        public Task<SaveResult> SaveAsync()
        {
            _data ??= GetOriginData(_configsProviderService);

            foreach (IDataWriter<TData> writer in _writers)
                writer.WriteTo(_data);

            return _saveLoadService.SaveAsync(_data);
        }

        protected abstract TData GetOriginData(ConfigsProviderService configsProviderService);

        protected virtual bool IsValid(TData data) => true;
    }
}
