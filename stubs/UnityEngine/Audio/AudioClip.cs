// Stand-in for Unity's audio module (UnityEngine): AudioClip. No sound data ships with the game: Resources.Load returns
// blank placeholder clips named after their path, and every placeholder lasts one plain second (PlaceholderLength).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>A placeholder has no samples to measure, so each clip plays for this many seconds.</summary>
        internal const float PlaceholderLength = 1f;

        public float length => PlaceholderLength;
    }
}
