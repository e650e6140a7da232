/*
 * Editor asset with default values for screen, graphics, audio, controls and language, which
 * GetDefaultSettings packs into a SettingsData. The resolution is not stored in the asset; it is
 * read from the display when the call is made.
 */
using _Project.Develop.Runtime.Utilities.DataManagement;
using _Project.Develop.Runtime.Utilities.Settings;
using UnityEngine;

namespace _Project.Develop.Runtime.Configs
{
    [CreateAssetMenu(fileName = "GameSettingsConfig", menuName = "Configs/NewGameSettingsConfig")]
    public class GameSettingsConfig : ScriptableObject
    {
        [Header("Screen")]
        [field: SerializeField] public FullScreenMode DefaultScreenMode { get; private set; }
        [field: SerializeField] public bool DefaultVSync { get; private set; }
        [field: SerializeField] public FrameRateLimit DefaultFrameRateLimit { get; private set; }
        
        [Header("Graphics")]
        [field: SerializeField] public int DefaultQualityIndex { get; private set; }
        
        [Header("Audio")]
        [field: SerializeField] public float DefaultMasterVolume { get; private set; }
        [field: SerializeField] public float DefaultMusicVolume { get; private set; }
        [field: SerializeField] public float DefaultSfxVolume { get; private set; }
        
        [Header("Controls")]
        [field: SerializeField] public float DefaultMouseSensitivity { get; private set; }
        /// <summary>
        /// These bounds for the sensitivity range are exposed to other code; GetDefaultSettings
        /// does not use them.
        /// </summary>
        [field: SerializeField] public float MinMouseSensitivity { get; private set; }
        [field: SerializeField] public float MaxMouseSensitivity { get; private set; }
        
        /// <summary>
        /// The language defaults to the code "ru" unless the asset sets another value in the
        /// inspector.
        /// </summary>
        [field: SerializeField] public string DefaultLanguageCode { get; private set; } = "ru";
        
        public SettingsData GetDefaultSettings()
        {
            // Each call builds a new SettingsData, so callers can change the result without
            // touching the asset. Width and height come from Screen.currentResolution, so the
            // defaults follow the display's current mode on the machine that runs the game.
            return new SettingsData
            {
                ScreenMode = DefaultScreenMode,
                ResolutionWidth = Screen.currentResolution.width,
                ResolutionHeight = Screen.currentResolution.height,
                IsVSyncEnabled = DefaultVSync,
                FrameRateLimit = DefaultFrameRateLimit,
                QualityIndex = DefaultQualityIndex,
                MasterVolume = DefaultMasterVolume,
                MusicVolume = DefaultMusicVolume,
                SfxVolume = DefaultSfxVolume,
                MouseSensitivity = DefaultMouseSensitivity,
                LanguageCode = DefaultLanguageCode
            };
        }
    }
}
