using System.IO;
using System.Threading.Tasks;

namespace _Project.Develop.Runtime.Utilities.DataManagement.DataRepository
{
    /// <summary>
    /// Keeps each key in its own file, "key.extension", in the given folder. The file work is done
    /// at once, so every returned task is already complete.
    /// </summary>
    public class LocalFileDataRepository : IDataRepository
    {
        private readonly string _folder;
        private readonly string _extension;

        public LocalFileDataRepository(string folder, string extension)
        {
            _folder = folder;
            _extension = extension;
        }

        public Task<string> ReadAsync(string key)
        {
            return Task.FromResult(File.ReadAllText(GetPath(key)));
        }

        /// <summary>
        /// Creates the folder when it is missing and replaces an existing file.
        /// </summary>
        public Task WriteAsync(string key, string serializedData)
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(GetPath(key), serializedData);
            return Task.CompletedTask;
        }

        public Task RemoveAsync(string key)
        {
            File.Delete(GetPath(key));
            return Task.CompletedTask;
        }

        public Task<bool> ExistsAsync(string key)
        {
            return Task.FromResult(File.Exists(GetPath(key)));
        }

        private string GetPath(string key)
        {
            return Path.Combine(_folder, $"{key}.{_extension}");
        }
    }
}
