using System;
using _Project.Develop.Runtime.Utilities.Settings;
using UnityEngine;

namespace _Project.Develop.Runtime.Utilities.DataManagement
{
    /// <summary>
    /// The saved settings. Public fields, so JsonUtility writes and reads every one of them.
    /// </summary>
    [Serializable]
    public class SettingsData : ISaveData
    {
        public FullScreenMode ScreenMode;
        public int ResolutionWidth;
        public int ResolutionHeight;
        public bool IsVSyncEnabled;
        public FrameRateLimit FrameRateLimit;
        public int QualityIndex;
        public float MasterVolume;
        public float MusicVolume;
        public float SfxVolume;
        public float MouseSensitivity;
        public string LanguageCode;

        /// <summary>
        /// All fields are values or an immutable string, so a member-wise copy is a full copy.
        /// </summary>
        public SettingsData Clone()
        {
            return (SettingsData)MemberwiseClone();
        }
    }
}
