/*
 * Keeps the current game settings as a private, normalized copy and pushes them to quality,
 * screen, frame rate, audio, localization and mouse sensitivity listeners. Initialize must run
 * first: it loads the config that supplies defaults and sensitivity bounds, and seeds the data
 * from it. Before that, the methods that read or change settings throw InvalidOperationException.
 * Incoming data is validated, cloned and normalized, and outgoing data is copied, so callers never
 * share the stored instance.
 */
using System;
using _Project.Develop.Runtime.Configs;
using _Project.Develop.Runtime.Utilities.Audio;
using _Project.Develop.Runtime.Utilities.ConfigsManagement;
using _Project.Develop.Runtime.Utilities.DataManagement;
using _Project.Develop.Runtime.Utilities.DataManagement.DataProviders;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace _Project.Develop.Runtime.Utilities.Settings
{
    public class SettingsService : IDataReader<SettingsData>, IDataWriter<SettingsData>
    {
        /// <summary>
        /// These are floors applied by Normalize; a requested 320x200 is stored as 640x480.
        /// </summary>
        private const int MinResolutionWidth = 640;
        private const int MinResolutionHeight = 480;

        private readonly ConfigsProviderService _configsProviderService;
        private readonly AudioService _audioService;

        private GameSettingsConfig _defaultSettingsConfig;
        /// <summary>
        /// Replaced whole by UpdateSettings and only ever handed out as copies.
        /// </summary>
        private SettingsData _data;

        /// <summary>
        /// Raised on every ApplySettings with the current value, even when that value has not
        /// changed.
        /// </summary>
        public event Action<float> MouseSensitivityChanged;

        public SettingsService(
            ConfigsProviderService configsProviderService,
            AudioService audioService)
        {
            _configsProviderService = configsProviderService;
            _audioService = audioService;
        }

        /// <summary>
        /// Before Initialize the data and config are null, so these properties cannot be read.
        /// </summary>
        public float MouseSensitivity => _data.MouseSensitivity;
        public float MinMouseSensitivity => _defaultSettingsConfig.MinMouseSensitivity;
        public float MaxMouseSensitivity => _defaultSettingsConfig.MaxMouseSensitivity;

        public void Initialize()
        {
            // The config must be set before UpdateSettings, which checks it through
            // EnsureInitialized and reads sensitivity bounds from it in Normalize.
            _defaultSettingsConfig = _configsProviderService.GetConfig<GameSettingsConfig>();

            UpdateSettings(_defaultSettingsConfig.GetDefaultSettings());
            // Only the language is applied here; screen, quality, frame rate and audio wait for
            // ApplySettings or ReadFrom.
            ApplyLanguage();
        }


        public void ReadFrom(SettingsData settings)
        {
            UpdateSettings(settings);
            ApplySettings();
        }

        public void WriteTo(SettingsData data)
        {
            EnsureInitialized();
            if (data == null) throw new ArgumentNullException(nameof(data));

            // Copies field by field into the caller's instance instead of replacing it, so the
            // caller keeps its own object.
            data.ScreenMode = _data.ScreenMode;
            data.ResolutionWidth = _data.ResolutionWidth;
            data.ResolutionHeight = _data.ResolutionHeight;
            data.IsVSyncEnabled = _data.IsVSyncEnabled;
            data.FrameRateLimit = _data.FrameRateLimit;
            data.QualityIndex = _data.QualityIndex;
            data.MasterVolume = _data.MasterVolume;
            data.MusicVolume = _data.MusicVolume;
            data.SfxVolume = _data.SfxVolume;
            data.MouseSensitivity = _data.MouseSensitivity;
            data.LanguageCode = _data.LanguageCode;
        }

        public SettingsData GetSnapshot()
        {
            EnsureInitialized();
            return _data.Clone();
        }

        public void UpdateSettings(SettingsData settings)
        {
            EnsureInitialized();

            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            if (!SettingsDataValidator.IsValid(settings))
                throw new ArgumentException(nameof(settings));

            // Cloning before normalizing leaves the caller's object unchanged and keeps it from
            // aliasing the stored data; nothing reaches the engine until ApplySettings.
            var stagedSettings = settings.Clone();
            Normalize(stagedSettings);
            _data = stagedSettings;
        }

        public void ApplySettings()
        {
            EnsureInitialized();
            // Quality runs first because a quality level carries its own VSync setting; applying
            // the frame-rate settings afterwards lets the stored VSync choice win.
            ApplyQualitySettings();
            ApplyScreenSettings();
            ApplyFrameRateSettings();
            ApplyAudioSettings();
            ApplyLanguage();
            NotifyMouseSensitivityChanged();
        }

        public SettingsData GetDefaultSettings()
        {
            EnsureInitialized();

            var defaultSettings = _defaultSettingsConfig.GetDefaultSettings();
            Normalize(defaultSettings);
            return defaultSettings;
        }

        private void ApplyQualitySettings()
        {
            QualitySettings.SetQualityLevel(_data.QualityIndex);
        }

        private void ApplyScreenSettings()
        {
            Screen.SetResolution(
                _data.ResolutionWidth,
                _data.ResolutionHeight,
                _data.ScreenMode);
        }

        private void ApplyFrameRateSettings()
        {
            QualitySettings.vSyncCount = _data.IsVSyncEnabled ? 1 : 0;
            // With VSync on, the stored limit is ignored and the Unlimited value is passed;
            // otherwise the limit's numeric enum value becomes the target frame rate.
            Application.targetFrameRate = (int)(_data.IsVSyncEnabled ? FrameRateLimit.Unlimited : _data.FrameRateLimit);
        }

        private void ApplyAudioSettings()
        {
            _audioService.SetMasterVolume(_data.MasterVolume);
            _audioService.SetMusicVolume(_data.MusicVolume);
            _audioService.SetSoundVolume(_data.SfxVolume);
        }

        private void ApplyLanguage()
        {
            var locale = LocalizationSettings.AvailableLocales.GetLocale(_data.LanguageCode);
            if (locale == null)
                throw new InvalidOperationException($"Language '{_data.LanguageCode}' is unavailable.");
            // Assigning only when the locale differs avoids touching the selected locale, whose
            // change event makes GameTextLocalizer reload its table.
            if (LocalizationSettings.SelectedLocale != locale)
                LocalizationSettings.SelectedLocale = locale;
        }

        private void NotifyMouseSensitivityChanged()
        {
            MouseSensitivityChanged?.Invoke(_data.MouseSensitivity);
        }

        private void Normalize(SettingsData settings)
        {
            settings.ResolutionWidth = Mathf.Max(
                MinResolutionWidth,
                settings.ResolutionWidth);

            settings.ResolutionHeight = Mathf.Max(
                MinResolutionHeight,
                settings.ResolutionHeight);

            // The index is kept inside the defined quality levels: with six levels, an index of 7
            // becomes 5 and -2 becomes 0.
            settings.QualityIndex = Mathf.Clamp(
                settings.QualityIndex,
                0,
                QualitySettings.names.Length - 1);

            // Volumes are clamped to the range 0 to 1, so 1.5 is stored as 1.
            settings.MasterVolume = Mathf.Clamp01(settings.MasterVolume);
            settings.MusicVolume = Mathf.Clamp01(settings.MusicVolume);
            settings.SfxVolume = Mathf.Clamp01(settings.SfxVolume);

            // Sensitivity is kept within the config's bounds, the same values exposed by
            // MinMouseSensitivity and MaxMouseSensitivity.
            settings.MouseSensitivity = Mathf.Clamp(
                settings.MouseSensitivity,
                _defaultSettingsConfig.MinMouseSensitivity,
                _defaultSettingsConfig.MaxMouseSensitivity);

            // The "ru" locale must exist even when the settings' own language is available;
            // without it, normalization always throws.
            var fallbackLocale = LocalizationSettings.AvailableLocales.GetLocale("ru");
            if (fallbackLocale == null)
                throw new InvalidOperationException("No localization language is available.");
            // An unavailable language code falls back to "ru"; an available one is kept.
            if (LocalizationSettings.AvailableLocales.GetLocale(settings.LanguageCode) == null)
                settings.LanguageCode = fallbackLocale.Identifier.Code;
        }

        private void EnsureInitialized()
        {
            // Only the config is checked, since Initialize sets it before any data is stored.
            if (_defaultSettingsConfig == null)
                throw new InvalidOperationException($"{nameof(SettingsService)} must be initialized before use.");
        }
    }
}
