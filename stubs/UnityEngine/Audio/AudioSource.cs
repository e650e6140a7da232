// Stand-in for Unity's audio module (UnityEngine): AudioSource. Nothing is heard; the source remembers what it plays and
// for how long. A clip runs for its length on Time.realtimeSinceStartup (audio is not slowed by the time scale), so
// isPlaying turns false once the clip and every one-shot have run out, unless the clip loops. Pause freezes the source's
// clock, and a disabled source plays nothing. Pitch, volume, priority and spatial blend are kept as plain values.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private readonly List<float> _oneShotEnds = new List<float>();
        private bool _clipPlaying;
        private float _clipStartedAt;
        private float _clipLength;
        private bool _loop;
        private float _volume = 1f;
        private bool _paused;
        private float _pausedAt;
        private float _pausedTotal;

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

        public float volume
        {
            get => _volume;
            set => _volume = Mathf.Clamp01(value);
        }

        public bool loop
        {
            get => _loop;
            set
            {
                Settle();
                if (_clipPlaying && _loop && !value)
                {
                    // Turning the loop off lets the current pass finish: the clip now counts from this pass's start.
                    float elapsed = Clock - _clipStartedAt;
                    _clipStartedAt += Mathf.Floor(elapsed / _clipLength) * _clipLength;
                }

                _loop = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                Settle();
                return !_paused && (_clipPlaying || _oneShotEnds.Count > 0);
            }
        }

        /// <summary>The source's own clock: real time less the time spent paused.</summary>
        private float Clock => (_paused ? _pausedAt : Time.realtimeSinceStartup) - _pausedTotal;

        public void Play()
        {
            if (!isActiveAndEnabled || clip == null)
                return;

            UnPause();
            _clipPlaying = true;
            _clipLength = clip.length;
            _clipStartedAt = Clock;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (!isActiveAndEnabled || clip == null)
                return;

            _oneShotEnds.Add(Clock + clip.length);
        }

        /// <summary>Stops the clip and the one-shots, and clears a pause.</summary>
        public void Stop()
        {
            _clipPlaying = false;
            _oneShotEnds.Clear();
            UnPause();
        }

        public void Pause()
        {
            if (_paused)
                return;

            _paused = true;
            _pausedAt = Time.realtimeSinceStartup;
        }

        public void UnPause()
        {
            if (!_paused)
                return;

            _pausedTotal += Time.realtimeSinceStartup - _pausedAt;
            _paused = false;
        }

        /// <summary>Drops what has run out by now; a disabled source stops.</summary>
        private void Settle()
        {
            if (!isActiveAndEnabled)
            {
                Stop();
                return;
            }

            float now = Clock;
            _oneShotEnds.RemoveAll(end => end <= now);
            if (_clipPlaying && !_loop && now - _clipStartedAt >= _clipLength)
                _clipPlaying = false;
        }
    }
}
