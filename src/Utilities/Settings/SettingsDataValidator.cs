/*
 * Checks that a SettingsData is present, has a positive resolution, uses defined screen and
 * frame-rate enum values, and has finite volume and sensitivity values. It does not check ranges;
 * SettingsService.Normalize clamps those afterwards. QualityIndex and LanguageCode are not checked
 * here.
 */
using _Project.Develop.Runtime.Utilities.DataManagement;
using UnityEngine;

namespace _Project.Develop.Runtime.Utilities.Settings
{
    public static class SettingsDataValidator
    {
        public static bool IsValid(SettingsData settings)
        {
            return settings != null &&
                   settings.ResolutionWidth > 0 &&
                   settings.ResolutionHeight > 0 &&
                   System.Enum.IsDefined(typeof(FullScreenMode), settings.ScreenMode) &&
                   System.Enum.IsDefined(typeof(FrameRateLimit), settings.FrameRateLimit) &&
                   IsFinite(settings.MasterVolume) &&
                   IsFinite(settings.MusicVolume) &&
                   IsFinite(settings.SfxVolume) &&
                   IsFinite(settings.MouseSensitivity);
        }

        /// <summary>
        /// Rejects NaN and both infinities, since NaN would pass through a later clamp unchanged.
        /// </summary>
        private static bool IsFinite(float value)
        {
            return !float.IsNaN(value) &&
                   !float.IsInfinity(value);
        }
    }
}
