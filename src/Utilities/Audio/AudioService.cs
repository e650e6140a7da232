/*
 * Plays sound clips and sets mixer volumes for the whole game, and stays alive across scene loads.
 * One-shot clips go through a shared sound source; positional clips each get a temporary object.
 * Master, music and sound volumes are exposed parameters on an audio mixer, handled in two forms:
 * on/off switches set a parameter to 0 dB or -80 dB, while the normalized setters and getters
 * convert a 0–1 level to and from decibels. Both forms write the same parameters, so turning
 * sounds on resets any level set earlier to full. Without a mixer, writes are ignored and reads
 * report full volume and on.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Scripting.APIUpdating;

namespace _Project.Develop.Runtime.Utilities.Audio
{
    [MovedFrom(true, "_Project.Platform.Audio.Runtime", "GameJamKit.Audio.Unity", nameof(AudioService))]
    public class AudioService : MonoBehaviour
    {
        /// <summary>
        /// -80 dB is the muted level; it equals 20·log10(0.0001), so normalized levels at or below
        /// MinimumNormalizedVolume map to it.
        /// </summary>
        private const float MutedMixerVolume = -80f;
        private const float EnabledMixerVolume = 0f;
        private const float MinimumNormalizedVolume = 0.0001f;
        private const string MasterVolumeKey = "MVolume";
        private const string MusicVolumeKey = "MusVolume";
        private const string SoundVolumeKey = "SFXVolume";

        [SerializeField] private AudioMixer _audioMixer;
        [SerializeField] private AudioSource _soundsSource;

        /// <summary>
        /// Null when no sound source is set; Awake adds one if missing, so after Awake this
        /// reflects that source's mixer group.
        /// </summary>
        public AudioMixerGroup SoundGroup => _soundsSource != null ? _soundsSource.outputAudioMixerGroup : null;

        public AudioMixerGroup MusicGroup
        {
            get
            {
                if (_audioMixer == null)
                {
                    return SoundGroup;
                }

                // The first group matching "Music" is used; with no match or no mixer, music
                // shares the sound group.
                AudioMixerGroup[] musicGroups = _audioMixer.FindMatchingGroups("Music");
                return musicGroups.Length > 0 ? musicGroups[0] : SoundGroup;
            }
        }

        public bool IsSoundOn => IsVolumeOn(SoundVolumeKey);
        public bool IsMusicOn => IsVolumeOn(MusicVolumeKey);
        public float MasterVolume => GetNormalizedVolume(MasterVolumeKey);
        public float MusicVolume => GetNormalizedVolume(MusicVolumeKey);
        public float SoundVolume => GetNormalizedVolume(SoundVolumeKey);

        private void Awake()
        {
            // Kept across scene loads; spatial sounds parented to this object below survive with
            // it.
            DontDestroyOnLoad(gameObject);
            EnsureAudioSources();
        }

        public void SoundPlay(AudioClip audioClip)
        {
            if (audioClip == null)
            {
                return;
            }

            // Resets any pitch the ranged overload left on the shared source.
            _soundsSource.pitch = 1f;
            _soundsSource.PlayOneShot(audioClip);
        }

        public void SoundPlay(AudioClip audioClip, float minimumPitch, float maximumPitch)
        {
            if (audioClip == null)
            {
                return;
            }

            // Pitch is set on the shared source and stays while this one-shot plays, since the
            // source's pitch applies to its playing one-shots; the plain overload sets it back to 1.
            _soundsSource.pitch = UnityEngine.Random.Range(minimumPitch, maximumPitch);
            _soundsSource.PlayOneShot(audioClip);
        }

        public void SoundPlayAtPoint(AudioClip audioClip, Vector3 position)
        {
            if (audioClip == null)
            {
                return;
            }

            // Each positional sound gets its own temporary GameObject under this service, fully 3D
            // (spatialBlend 1) and routed to the sound source's mixer group.
            var spatialSound = new GameObject($"Spatial sound: {audioClip.name}");
            spatialSound.transform.SetParent(transform);
            spatialSound.transform.position = position;

            AudioSource audioSource = spatialSound.AddComponent<AudioSource>();
            audioSource.outputAudioMixerGroup = _soundsSource.outputAudioMixerGroup;
            audioSource.spatialBlend = 1f;
            audioSource.clip = audioClip;
            audioSource.Play();

            // Destroyed after the clip's length; pitch stays at the default 1, so playback has
            // ended by then.
            Destroy(spatialSound, audioClip.length);
        }

        public void SoundsOn() => SetVolume(SoundVolumeKey, EnabledMixerVolume);
        public void SoundsOff() => SetVolume(SoundVolumeKey, MutedMixerVolume);
        public void MusicsOn() => SetVolume(MusicVolumeKey, EnabledMixerVolume);
        public void MusicsOff() => SetVolume(MusicVolumeKey, MutedMixerVolume);
        public void SetMasterVolume(float volume) => SetNormalizedVolume(MasterVolumeKey, volume);
        public void SetMusicVolume(float volume) => SetNormalizedVolume(MusicVolumeKey, volume);
        public void SetSoundVolume(float volume) => SetNormalizedVolume(SoundVolumeKey, volume);

        private void EnsureAudioSources()
        {
            if (_soundsSource == null)
            {
                _soundsSource = gameObject.AddComponent<AudioSource>();
            }
        }

        private bool IsVolumeOn(string volumeKey)
        {
            if (_audioMixer == null)
            {
                return true;
            }

            // A parameter the mixer does not expose reads as off; only values above -80 dB count
            // as on.
            return _audioMixer.GetFloat(volumeKey, out float currentVolume) && currentVolume > MutedMixerVolume;
        }

        private float GetNormalizedVolume(string volumeKey)
        {
            if (_audioMixer == null || !_audioMixer.GetFloat(volumeKey, out float mixerVolume))
            {
                return 1f;
            }

            // Decibels to linear: 0 dB gives 1, -6.02 dB gives about 0.5, -80 dB gives 0.0001.
            return Mathf.Pow(10f, mixerVolume / 20f);
        }

        private void SetNormalizedVolume(string volumeKey, float volume)
        {
            float clampedVolume = Mathf.Clamp01(volume);
            // Linear to decibels after clamping to 0–1: 0.5 gives about -6.02 dB and 1 gives 0 dB,
            // while 0.0001 or less goes straight to -80 dB, which also keeps log10(0) from being
            // taken.
            float mixerVolume = clampedVolume <= MinimumNormalizedVolume
                ? MutedMixerVolume
                : Mathf.Log10(clampedVolume) * 20f;

            SetVolume(volumeKey, mixerVolume);
        }

        private void SetVolume(string volumeKey, float volume)
        {
            if (_audioMixer == null)
            {
                return;
            }

            _audioMixer.SetFloat(volumeKey, volume);
        }
    }
}
