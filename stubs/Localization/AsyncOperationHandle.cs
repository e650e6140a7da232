// Stand-in for Unity's Addressables/ResourceManager package (UnityEngine.ResourceManagement.AsyncOperations), as the
// Localization package hands it out: AsyncOperationHandle<TObject> and AsyncOperationStatus. The stand-in's operations
// are finished when they are handed out, so a handler added to Completed runs at once.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    public struct AsyncOperationHandle<TObject>
    {
        internal AsyncOperationHandle(AsyncOperationStatus status, TObject result)
        {
            Status = status;
            Result = result;
        }

        public AsyncOperationStatus Status { get; }
        public TObject Result { get; }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => value?.Invoke(this);
            remove { }
        }
    }
}
