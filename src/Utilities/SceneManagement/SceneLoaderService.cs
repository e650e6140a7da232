/*
 * Wraps Unity's async scene load and unload in coroutines that finish once the operation is done,
 * and throws if the operation cannot start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace _Project.Develop.Runtime.Utilities.SceneManagement
{
    public class SceneLoaderService
    {
        public IEnumerator LoadAsync(
            string sceneName,
            LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // Because this is an iterator, the call and the null check run on the first MoveNext,
            // not when LoadAsync is called, so the exception surfaces inside the coroutine.
            var wait = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
            if (wait == null)
                throw new System.InvalidOperationException($"Could not start loading scene '{sceneName}'.");
            yield return new WaitWhile(() => wait.isDone == false);
        }

        public IEnumerator UnloadAsync(string sceneName)
        {
            var wait = SceneManager.UnloadSceneAsync(sceneName);
            if (wait == null)
                throw new System.InvalidOperationException($"Could not start unloading scene '{sceneName}'.");
            yield return new WaitWhile(() => wait.isDone == false);
        }
    }
}
