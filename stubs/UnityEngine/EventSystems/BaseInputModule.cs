// Stand-in for Unity's UI package (UnityEngine.EventSystems): the base of the input modules.
namespace UnityEngine.EventSystems
{
    /// <summary>The event system on the same object calls Process once a frame while the module is enabled.</summary>
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : MonoBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();
    }
}
