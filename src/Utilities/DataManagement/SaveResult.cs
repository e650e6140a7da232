/*
 * Reports whether one save succeeded. The constructor is private, so the two factory methods are
 * the only way to build one.
 */
namespace _Project.Develop.Runtime.Utilities.DataManagement
{
    /// <summary>
    /// Error is set only when saving failed.
    /// </summary>
    public class SaveResult
    {
        private SaveResult(bool isSuccess, string error)
        {
            IsSuccess = isSuccess;
            Error = error;
        }

        public bool IsSuccess { get; }
        public string Error { get; }

        public static SaveResult Success() => new SaveResult(true, null);

        /// <summary>
        /// Error holds the exception message when SaveLoadService catches one.
        /// </summary>
        public static SaveResult Failed(string error) => new SaveResult(false, error);
    }
}
