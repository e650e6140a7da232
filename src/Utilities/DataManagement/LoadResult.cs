/*
 * Carries the outcome of one load: a status, plus either the data or an error text depending on
 * that status. The constructor is private, so the four factory methods are the only way to build
 * one.
 */
namespace _Project.Develop.Runtime.Utilities.DataManagement
{
    /// <summary>
    /// Data is set only for Success; Error explains InvalidData and Failed.
    /// </summary>
    public class LoadResult<TData> where TData : class, ISaveData
    {
        private LoadResult(LoadStatus status, TData data, string error)
        {
            Status = status;
            Data = data;
            Error = error;
        }

        public LoadStatus Status { get; }
        public TData Data { get; }
        public string Error { get; }

        /// <summary>
        /// Nothing here rejects null data; SaveLoadService checks for null before it calls this.
        /// </summary>
        public static LoadResult<TData> Success(TData data) => new LoadResult<TData>(LoadStatus.Success, data, null);

        public static LoadResult<TData> NotFound() => new LoadResult<TData>(LoadStatus.NotFound, null, null);

        public static LoadResult<TData> InvalidData(string error) => new LoadResult<TData>(LoadStatus.InvalidData, null, error);

        public static LoadResult<TData> Failed(string error) => new LoadResult<TData>(LoadStatus.Failed, null, error);
    }
}
