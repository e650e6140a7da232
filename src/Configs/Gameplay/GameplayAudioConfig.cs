/*
 * Collects the clip pools and volume levels for gameplay sound: background, hero movement,
 * suffocation, bag and pickups, and mechanics. Each sound is an array so that PickRandom can draw
 * one filled slot at random for each playback.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace _Project.Develop.Runtime.Configs.Gameplay
{
    [CreateAssetMenu(fileName = "GameplayAudioConfig", menuName = "Configs/Gameplay/Audio")]
    public sealed class GameplayAudioConfig : ScriptableObject
    {
        [Header("Фон")]
        public AudioClip[] Ambient;
        public AudioClip[] Music;
        [Range(0f, 1f)] public float AmbientVolume = 0.55f;
        [Range(0f, 1f)] public float MusicVolume = 0.3f;

        [Header("Герой")]
        [Tooltip("При каждом шаге случайно выбирается один из заполненных элементов.")]
        public AudioClip[] Step;
        /// <summary>
        /// Real seconds between footstep sounds while the hero walks on the ground.
        /// </summary>
        [Min(0.05f)] public float StepInterval = 0.62f;
        [Tooltip("Скольжение по инерции после отпускания движения. Случайный клип играет до остановки героя.")]
        public AudioClip[] Slide;
        [Range(0f, 1f)] public float SlideVolume = 0.25f;
        public AudioClip[] JumpBreath;
        public AudioClip[] JumpLanding;
        public AudioClip[] Exhale;
        public AudioClip[] ClimbSighs;
        public AudioClip[] HardLanding;

        [Header("Удушье при критическом запасе кислорода")]
        public AudioClip[] SuffocationCough;
        [Min(0.5f), Tooltip("Пауза между приступами кашля, реальные секунды")]
        public float SuffocationCoughInterval = 4f;

        [Header("Тюк и находки")]
        public AudioClip[] BagThrow;
        public AudioClip[] BagLand;
        public AudioClip[] Pickup;

        [Header("Механики")]
        public AudioClip[] Tent;
        public AudioClip[] DeviceLoop;
        [Tooltip("Тревога при опасной жаре/холоде и при полном отсутствии кислорода")]
        public AudioClip[] Warning;
        public AudioClip[] Victory;
        [Range(0f, 1f)] public float WarningVolume = 0.65f;

        /// <summary>
        /// Returns null when the array is null, empty or holds only null slots, so every caller
        /// must check the result.
        /// </summary>
        public static AudioClip PickRandom(AudioClip[] clips)
        {
            if (clips == null || clips.Length == 0) return null;
            int filled = 0;
            foreach (AudioClip clip in clips) if (clip != null) filled++;
            if (filled == 0) return null;

            // The integer Random.Range excludes its upper bound, so index falls in 0..filled-1.
            // The second loop counts down only on filled slots, so for {null, A, null, B} with
            // index 1 it returns B.
            int index = Random.Range(0, filled);
            foreach (AudioClip clip in clips)
                if (clip != null && index-- == 0) return clip;

            return null;
        }
    }
}
