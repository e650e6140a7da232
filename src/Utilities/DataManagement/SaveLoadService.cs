/*
 * Turns typed save data into text stored under a per-type key, and back again, through three
 * injected parts. The keys storage names the entry, the serializer converts the data, and the
 * repository stores the text. LoadAsync sorts each outcome into a LoadResult status, and SaveAsync
 * catches any exception into a SaveResult. RemoveAsync and ExistsAsync pass straight through, so
 * their exceptions reach the caller.
 */
using System;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Utilities.DataManagement.DataRepository;
using _Project.Develop.Runtime.Utilities.DataManagement.KeysStorage;
using _Project.Develop.Runtime.Utilities.DataManagement.Serializers;

namespace _Project.Develop.Runtime.Utilities.DataManagement
{
    /// <summary>
    /// Stores each data type under the key from the keys storage, serialized by the serializer.
    /// Loading and saving report problems through their results instead of throwing.
    /// </summary>
    public class SaveLoadService : ISaveLoadService
    {
        private readonly ISerializer _serializer;
        private readonly IDataKeysStorage _keysStorage;
        private readonly IDataRepository _repository;

        public SaveLoadService(ISerializer serializer, IDataKeysStorage keysStorage, IDataRepository repository)
        {
            _serializer = serializer;
            _keysStorage = keysStorage;
            _repository = repository;
        }

        /// <summary>
        /// Text that does not deserialize, deserializes to null or fails the validator is
        /// InvalidData; a failure to read is Failed.
        /// </summary>
        public async Task<LoadResult<TData>> LoadAsync<TData>(Func<TData, bool> validator = null) where TData : class, ISaveData
        {
            string serializedData;

            // The key lookup sits inside this try, so a type missing from the keys storage becomes
            // Failed rather than an exception.
            try
            {
                string key = _keysStorage.GetKeyFor<TData>();

                // Checking existence first keeps a missing entry as NotFound, which callers such
                // as DataProvider treat quietly, unlike a read failure.
                if (!await _repository.ExistsAsync(key))
                    return LoadResult<TData>.NotFound();

                serializedData = await _repository.ReadAsync(key);
            }
            catch (Exception exception)
            {
                return LoadResult<TData>.Failed(exception.Message);
            }

            TData data;

            // This is a separate try, so a parse error counts as InvalidData while a read error
            // above counts as Failed.
            try
            {
                data = _serializer.Deserialize<TData>(serializedData);
            }
            catch (Exception exception)
            {
                return LoadResult<TData>.InvalidData(exception.Message);
            }

            if (data == null)
                return LoadResult<TData>.InvalidData($"{typeof(TData).Name} is empty.");

            if (validator != null && !validator(data))
                return LoadResult<TData>.InvalidData($"{typeof(TData).Name} did not pass validation.");

            return LoadResult<TData>.Success(data);
        }

        public async Task<SaveResult> SaveAsync<TData>(TData data) where TData : ISaveData
        {
            try
            {
                // A missing key, a serializer exception or a write exception all end as Failed,
                // carrying that exception's message.
                string key = _keysStorage.GetKeyFor<TData>();
                await _repository.WriteAsync(key, _serializer.Serialize(data));
                return SaveResult.Success();
            }
            catch (Exception exception)
            {
                return SaveResult.Failed(exception.Message);
            }
        }

        /// <summary>
        /// This is not wrapped in a try, so a missing key or a repository exception propagates to
        /// the caller.
        /// </summary>
        public Task RemoveAsync<TData>() where TData : ISaveData
        {
            return _repository.RemoveAsync(_keysStorage.GetKeyFor<TData>());
        }

        public Task<bool> ExistsAsync<TData>() where TData : ISaveData
        {
            return _repository.ExistsAsync(_keysStorage.GetKeyFor<TData>());
        }
    }
}
