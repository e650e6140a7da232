// Stand-in for Unity's video module (UnityEngine.Video): VideoPlayer. Nothing is decoded or drawn. Prepare completes on
// the next frame (prepareCompleted); Play runs the clip for its length on game time or unscaled time (timeUpdateMode),
// raises frameReady each frame while playing (when sendFrameReadyEvents is on) and loopPointReached at the clip's end,
// where a clip that does not loop stops. The stand-in meets no errors, so errorReceived is never raised. Driven by the
// player loop's Update, so a disabled player does not advance.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        private bool _preparing;
        private int _prepareFrame;
        private bool _prepared;
        private bool _playing;
        private double _time;
        private long _frame;

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool waitForFirstFrame { get; set; } = true;
        public bool skipOnDrop { get; set; } = true;
        public bool sendFrameReadyEvents { get; set; }
        public VideoTimeUpdateMode timeUpdateMode { get; set; } = VideoTimeUpdateMode.GameTime;
        public VideoRenderMode renderMode { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public uint width => clip != null ? clip.width : 0;
        public uint height => clip != null ? clip.height : 0;

        /// <summary>Placeholder clips have no audio tracks, so there is nothing to route.</summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        public void Prepare()
        {
            if (clip == null || _prepared || _preparing)
                return;

            _preparing = true;
            _prepareFrame = Time.frameCount;
        }

        /// <summary>An unprepared player prepares first and starts once prepared.</summary>
        public void Play()
        {
            if (clip == null)
                return;

            Prepare();
            _playing = true;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void Stop()
        {
            _playing = false;
            _preparing = false;
            _prepared = false;
            _time = 0d;
            _frame = 0;
        }

        private void Update()
        {
            // Playback advances before a preparation completes, so a Play called from prepareCompleted starts counting
            // on the next frame.
            if (_playing && _prepared)
                Advance();

            if (_preparing && Time.frameCount > _prepareFrame)
            {
                _preparing = false;
                _prepared = true;
                prepareCompleted?.Invoke(this);
            }
        }

        private void Advance()
        {
            _time += timeUpdateMode == VideoTimeUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (sendFrameReadyEvents)
                frameReady?.Invoke(this, _frame);
            _frame++;

            if (_time < clip.length)
                return;

            if (isLooping)
            {
                _time -= clip.length;
            }
            else
            {
                _time = clip.length;
                _playing = false;
            }

            loopPointReached?.Invoke(this);
        }
    }
}
