using System.Collections;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using UnityEngine;

namespace _Project.Develop.Runtime.Infrastructure
{
    /// <summary>
    /// The root object of a scene. After the scene loads, the scene switcher calls
    /// ProcessRegistrations with a new child of the project container, initializes that
    /// container, runs Initialize to the end, hides the loading screen and then calls Run.
    /// </summary>
    public abstract class SceneBootstrap : MonoBehaviour
    {
        public abstract void ProcessRegistrations(DIContainer container, IInputSceneArgs sceneArgs = null);

        public abstract IEnumerator Initialize();

        public abstract void Run();
    }
}
