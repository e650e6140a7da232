// Stand-in for Unity's video module (UnityEngine.Video): VideoClip. No video ships with the game: Resources.Load returns
// blank placeholder clips named after their path. A placeholder is one plain second long, 1920x1080 (the stand-in's
// screen) and has no audio track.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public double length => 1d;
        public uint width => 1920;
        public uint height => 1080;
        public ushort audioTrackCount => 0;
    }
}
