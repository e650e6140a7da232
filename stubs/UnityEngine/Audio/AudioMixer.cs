// Stand-in for Unity's audio module (UnityEngine.Audio): AudioMixer and AudioMixerGroup. Nothing is mixed; the mixer
// keeps the floats set on it. The mixer asset is not shipped (Resources.Load returns a blank placeholder), so a mixer
// has only its "Master" group. Any float name is accepted as exposed; a float that was never set reads as absent
// (GetFloat returns false).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly AudioMixerGroup[] _groups = { new AudioMixerGroup("Master", "Master") };

        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _floats.TryGetValue(name, out value);

        /// <summary>Groups whose path ("Master/Music") contains subPath.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => _groups.Where(group => group.Path.Contains(subPath)).ToArray();
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(string groupName, string path)
        {
            name = groupName;
            Path = path;
        }

        internal string Path { get; }
    }
}
