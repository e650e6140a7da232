// Stand-in for Unity's audio module (UnityEngine.Audio): AudioMixer and AudioMixerGroup. Nothing is mixed; the mixer
// keeps the floats set on it and its groups. The mixer asset is not shipped (Resources.Load returns a blank placeholder),
// so a mixer starts with its "Master" group, and a group that FindMatchingGroups asks for and does not find is made
// under Master and kept, so the same group comes back on the next call. Any float name is accepted as exposed; a float
// that was never set reads as absent (GetFloat returns false).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> _groups = new List<AudioMixerGroup>();

        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _floats.TryGetValue(name, out value);

        /// <summary>Groups whose path ("Master/Music") contains subPath.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (_groups.Count == 0)
                _groups.Add(new AudioMixerGroup("Master", "Master"));

            AudioMixerGroup[] found = _groups.Where(group => group.Path.Contains(subPath)).ToArray();
            if (found.Length > 0)
                return found;

            var made = new AudioMixerGroup(subPath, "Master/" + subPath);
            _groups.Add(made);
            return new[] { made };
        }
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
