/*
 * Plays gameplay sound. Initialize puts eight non-spatial AudioSources on one new GameObject,
 * starts random ambient and music loops, and subscribes to bag, inventory, landing, dust, tent,
 * life, app-state, monologue and victory events, which Dispose removes again. Each UpdateLogic
 * call ticks the suffocation cough, the inertial slide loop, the danger alarm and the footsteps,
 * in that order. The alarm keeps its own state, so after death it plays once and later refreshes
 * leave it alone. Initialize must run before any event arrives, because handlers such as
 * OnDustStarted use the sources it creates.
 */
using System;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Dust;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Infrastructure.Scopes;
using _Project.Develop.Runtime.Utilities.Audio;
using _Project.Develop.Runtime.Utilities.Controllers;
using UnityEngine;
using UnityEngine.Audio;

namespace _Project.Develop.Runtime.Gameplay.Audio
{
    public sealed class GameplayAudioDirector : Controller, IInitializable, IDisposable
    {
        /// <summary>
        /// Horizontal speed above which the hero counts as moving for the slide sound; at this
        /// value or below it, the slide stops.
        /// </summary>
        private const float SlideSpeedThreshold = 0.08f;

        private readonly GameplayAudioConfig _config;
        private readonly AudioService _audio;
        private readonly SceneUnityObjects _sceneObjects;
        private readonly HeroContext _hero;
        private readonly HeroBag _bag;
        private readonly HeroInventory _inventory;
        private readonly HeroLandingEvents _landing;
        private readonly DustCollectionState _dust;
        private readonly TentService _tents;
        private readonly DayScheduleService _schedule;
        private readonly MonologueService _monologues;
        private readonly VictoryService _victory;
        private readonly HeroResources _resources;
        private readonly AppStateService _app;
        private readonly HeroLifeService _life;

        private AudioSource _device;
        private AudioSource _voice;
        private AudioSource _music;
        private AudioSource _ambient;
        private AudioSource _cough;
        private AudioSource _slide;
        private AudioSource _alarm;
        private AudioSource _actions;
        /// <summary>
        /// Set once the hero dies, after which RefreshCriticalAlarm no longer stops or restarts the
        /// alarm.
        /// </summary>
        private bool _deathAlarm;
        /// <summary>
        /// True when the hero was moving faster than the threshold while input was held; only then
        /// may releasing input start the slide sound.
        /// </summary>
        private bool _slideArmed;
        /// <summary>
        /// Countdowns, reduced by the update delta, until the next cough and the next footstep may
        /// play.
        /// </summary>
        private float _coughTimer;
        private float _stepTimer;

        public GameplayAudioDirector(GameplayAudioConfig config, AudioService audio, SceneUnityObjects sceneObjects,
            HeroContext hero, HeroBag bag, HeroInventory inventory, HeroLandingEvents landing, DustCollectionState dust,
            TentService tents, DayScheduleService schedule, MonologueService monologues, VictoryService victory,
            HeroResources resources, AppStateService app, HeroLifeService life)
        {
            _config = config;
            _audio = audio;
            _sceneObjects = sceneObjects;
            _hero = hero;
            _bag = bag;
            _inventory = inventory;
            _landing = landing;
            _dust = dust;
            _tents = tents;
            _schedule = schedule;
            _monologues = monologues;
            _victory = victory;
            _resources = resources;
            _app = app;
            _life = life;
        }

        public void Initialize()
        {
            GameObject root = new GameObject("Gameplay audio");
            _sceneObjects.Own(root.transform);

            // Ambient and music each pick one random clip here and loop it; if the pick is null,
            // that source stays silent. Music goes to the music mixer group and everything else to
            // the sound group.
            _ambient = CreateSource(root, _audio.SoundGroup, GameplayAudioConfig.PickRandom(_config.Ambient), _config.AmbientVolume, true);
            _music = CreateSource(root, _audio.MusicGroup, GameplayAudioConfig.PickRandom(_config.Music), _config.MusicVolume, true);
            _device = CreateSource(root, _audio.SoundGroup, null, 1f, true);
            _voice = CreateSource(root, _audio.SoundGroup, null, 1f, false);
            _cough = CreateSource(root, _audio.SoundGroup, null, 1f, false);
            _slide = CreateSource(root, _audio.SoundGroup, null, _config.SlideVolume, true);
            _alarm = CreateSource(root, _audio.SoundGroup, null, _config.WarningVolume, true);
            _actions = CreateSource(root, _audio.SoundGroup, null, 1f, false);
            // In Unity, lower priority numbers win and the default is 128, so 32 helps keep jump
            // and bag-throw one-shots from being dropped when voices run out.
            _actions.priority = 32;

            if (_ambient.clip != null) _ambient.Play();
            if (_music.clip != null) _music.Play();

            _bag.Thrown += OnBagThrown;
            _bag.Landed += OnBagLanded;
            _bag.PickedUp += OnBagPickedUp;
            _bag.ClimbStarted += OnClimbStarted;
            _inventory.Collected += OnItemCollected;
            _landing.Landed += OnHeroLanded;
            _dust.Started += OnDustStarted;
            _dust.Stopped += OnDustStopped;
            _tents.Placed += OnTentChanged;
            _tents.Packed += OnTentChanged;
            _life.Changed += RefreshCriticalAlarm;
            _life.Died += OnCriticalDeath;
            _app.Changed += OnAppStateChanged;
            _tents.RestStarted += RefreshCriticalAlarm;
            _monologues.VoiceRequested += OnVoiceRequested;
            _victory.Completed += OnVictory;
        }

        public void PlayJump()
        {
            PlayAction(_config.JumpBreath);
        }

        private void PlayAction(AudioClip[] clips)
        {
            AudioClip clip = GameplayAudioConfig.PickRandom(clips);
            if (clip != null) _actions.PlayOneShot(clip);
        }

        /// <summary>
        /// Cough, slide and alarm run every frame before the early return below, which only skips
        /// the footstep part.
        /// </summary>
        protected override void UpdateLogic(float deltaTime)
        {
            TickSuffocation(deltaTime);
            TickSlide();
            RefreshCriticalAlarm();

            Character character = _hero.Character;
            // No footsteps without a character or while idle, airborne or scripted. Resetting the
            // timer to zero makes a step sound on the first frame when walking resumes.
            if (character == null || !character.HasMoveInput || !character.IsGrounded || character.IsScripted)
            {
                _stepTimer = 0f;
                return;
            }

            _stepTimer -= deltaTime;
            if (_stepTimer > 0f) return;

            // Example: with the default 0.62, one step plays on the first walking frame and
            // another each time the accumulated delta passes 0.62.
            _stepTimer = _config.StepInterval;
            _audio.SoundPlay(GameplayAudioConfig.PickRandom(_config.Step), 0.9f, 1.1f);
        }

        private void TickSlide()
        {
            Character character = _hero.Character;
            if (_slide == null) return;

            if (_app.Current != AppState.Gameplay || character == null || character.IsScripted || !character.IsGrounded)
            {
                StopSlide();
                return;
            }

            float speed = Mathf.Abs(character.CurrentVelocity.x);
            if (character.HasMoveInput)
            {
                // While input is held, the slide stays silent but arming is updated every frame,
                // so the slide can only start after input is released at speed.
                _slideArmed = speed > SlideSpeedThreshold;
                _slide.Stop();
                return;
            }

            // Example: if input is released at speed 0.5 while armed, the slide loops until speed
            // falls to 0.08 or below. StopSlide then disarms it, so it cannot restart until input
            // is held at speed again.
            if (!_slideArmed || speed <= SlideSpeedThreshold)
            {
                StopSlide();
                return;
            }

            // The slide source loops, so one random clip is picked per slide and kept until the
            // slide is stopped.
            if (_slide.isPlaying) return;

            _slide.clip = GameplayAudioConfig.PickRandom(_config.Slide);
            if (_slide.clip != null) _slide.Play();
        }

        private void StopSlide()
        {
            if (_slide != null) _slide.Stop();
            _slideArmed = false;
        }

        protected override void OnDisable()
        {
            StopSlide();
            if (_alarm != null) _alarm.Stop();
        }

        private void RefreshCriticalAlarm()
        {
            // Skipped while paused so that Pause and UnPause in OnAppStateChanged keep the alarm's
            // position. Also skipped after death so the final alarm is not stopped.
            if (_alarm == null || _deathAlarm || _app.Current == AppState.Paused) return;

            // The state is critical only during gameplay, outside the intro protection and tent
            // rest, and only when exposure danger is active or oxygen is at zero or below.
            bool isCritical = _app.Current == AppState.Gameplay && !_resources.IsIntroProtected && !_tents.IsResting
                && (_life.Exposure.IsInDanger || _resources.Oxygen.Current.Value <= 0f);
            if (!isCritical)
            {
                _alarm.Stop();
                return;
            }

            if (_alarm.isPlaying) return;

            _alarm.loop = true;
            _alarm.clip = GameplayAudioConfig.PickRandom(_config.Warning);
            if (_alarm.clip != null) _alarm.Play();
        }

        /// <summary>
        /// On death the alarm plays one final time without looping: an alarm already playing
        /// finishes its current clip, otherwise one random warning clip starts.
        /// </summary>
        private void OnCriticalDeath(DangerCause cause)
        {
            if (_alarm == null) return;

            _deathAlarm = true;
            _alarm.loop = false;
            if (_alarm.isPlaying) return;

            _alarm.clip = GameplayAudioConfig.PickRandom(_config.Warning);
            if (_alarm.clip != null) _alarm.Play();
        }

        private void OnAppStateChanged(AppState state)
        {
            if (_alarm == null) return;

            // Pausing and resuming keep the playback position. On return to gameplay the alarm is
            // checked again, because conditions may have changed during the pause.
            if (state == AppState.Paused)
            {
                _alarm.Pause();
                return;
            }

            if (state == AppState.Gameplay)
            {
                _alarm.UnPause();
                RefreshCriticalAlarm();
                return;
            }

            // Every other state stops the alarm, except Dead, so the final death alarm keeps
            // playing.
            if (state != AppState.Dead) _alarm.Stop();
        }

        private void TickSuffocation(float deltaTime)
        {
            if (_cough == null) return;

            // Coughing happens only during gameplay with critical oxygen. Leaving that state stops
            // it and zeroes the timer, so the next critical spell coughs at once.
            if (_app.Current != AppState.Gameplay || !_resources.IsOxygenCritical)
            {
                _cough.Stop();
                _coughTimer = 0f;
                return;
            }

            _coughTimer -= deltaTime;
            // Waits for both the interval and the current clip. With an interval of 4 and a
            // 2-second clip, coughs start 4 seconds apart; a 6-second clip pushes the next cough
            // back to its end.
            if (_coughTimer > 0f || _cough.isPlaying) return;

            AudioClip clip = GameplayAudioConfig.PickRandom(_config.SuffocationCough);
            if (clip == null) return;

            _cough.clip = clip;
            _cough.Play();
            // Clamped in code as well, because the inspector Min attribute does not apply to
            // values set in other ways.
            _coughTimer = Mathf.Max(0.5f, _config.SuffocationCoughInterval);
        }

        /// <summary>
        /// A spatialBlend of 0 makes the source fully 2D, independent of listener position. With
        /// playOnAwake off, playback starts only where the code calls Play.
        /// </summary>
        private static AudioSource CreateSource(GameObject root, AudioMixerGroup group, AudioClip clip, float volume, bool loop)
        {
            AudioSource source = root.AddComponent<AudioSource>();
            source.outputAudioMixerGroup = group;
            source.clip = clip;
            source.volume = volume;
            source.loop = loop;
            source.playOnAwake = false;
            source.spatialBlend = 0f;
            return source;
        }

        private void OnBagThrown() => PlayAction(_config.BagThrow);

        private void OnBagLanded() => _audio.SoundPlay(GameplayAudioConfig.PickRandom(_config.BagLand));

        private void OnBagPickedUp() => _audio.SoundPlay(GameplayAudioConfig.PickRandom(_config.Pickup));

        private void OnItemCollected(HeroItem item) => _audio.SoundPlay(GameplayAudioConfig.PickRandom(_config.Pickup));

        private void OnHeroLanded() => PlayAction(_config.JumpLanding);

        private void OnTentChanged() => _audio.SoundPlay(GameplayAudioConfig.PickRandom(_config.Tent));

        private void OnVictory() => _audio.SoundPlay(GameplayAudioConfig.PickRandom(_config.Victory));

        private void OnClimbStarted() => _audio.SoundPlay(GameplayAudioConfig.PickRandom(_config.ClimbSighs));

        private void OnDustStarted()
        {
            _device.clip = GameplayAudioConfig.PickRandom(_config.DeviceLoop);
            if (_device.clip != null) _device.Play();
        }

        private void OnDustStopped()
        {
            _device.Stop();
        }

        /// <summary>
        /// Restarts the voice source with the requested clip and cuts off any line still playing.
        /// </summary>
        private void OnVoiceRequested(AudioClip clip)
        {
            _voice.Stop();
            _voice.clip = clip;
            _voice.Play();
        }

        /// <summary>
        /// Stops the slide, actions, alarm and cough sources and removes every handler added in
        /// Initialize; ambient, music, device and voice are not stopped here.
        /// </summary>
        public void Dispose()
        {
            StopSlide();
            if (_actions != null) _actions.Stop();
            if (_alarm != null) _alarm.Stop();
            if (_cough != null) _cough.Stop();

            _bag.Thrown -= OnBagThrown;
            _bag.Landed -= OnBagLanded;
            _bag.PickedUp -= OnBagPickedUp;
            _bag.ClimbStarted -= OnClimbStarted;
            _inventory.Collected -= OnItemCollected;
            _landing.Landed -= OnHeroLanded;
            _dust.Started -= OnDustStarted;
            _dust.Stopped -= OnDustStopped;
            _tents.Placed -= OnTentChanged;
            _tents.Packed -= OnTentChanged;
            _life.Changed -= RefreshCriticalAlarm;
            _life.Died -= OnCriticalDeath;
            _app.Changed -= OnAppStateChanged;
            _tents.RestStarted -= RefreshCriticalAlarm;
            _monologues.VoiceRequested -= OnVoiceRequested;
            _victory.Completed -= OnVictory;
        }
    }
}
