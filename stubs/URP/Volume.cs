// Stand-in for Unity's render pipeline core package (UnityEngine.Rendering): Volume, VolumeProfile, VolumeComponent and
// VolumeFrameworkUpdateMode. Nothing is rendered or blended: a volume keeps its settings, and a profile keeps the
// components added to it with their parameter values.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum VolumeFrameworkUpdateMode
    {
        EveryFrame,
        ViaScripting,
        UsePipelineSettings
    }

    public class Volume : MonoBehaviour
    {
        public bool isGlobal = true;
        public float priority;
        public float weight = 1f;
        public VolumeProfile sharedProfile;
    }

    public class VolumeProfile : ScriptableObject
    {
        private readonly List<VolumeComponent> _components = new List<VolumeComponent>();

        /// <summary>Creates a component of type T and keeps it in this profile. Nothing is blended, so the override
        /// flags are not kept.</summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            T component = CreateInstance<T>();
            _components.Add(component);
            return component;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
    }
}
