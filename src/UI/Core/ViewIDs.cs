/*
 * Holds string keys for popups and screens. Each value is spelled the same as its constant's name.
 */
namespace _Project.Develop.Runtime.UI.Core
{
    public static class ViewIDs
    {
        public const string TestPopup = "TestPopup";
        public const string ConfirmPopup = "ConfirmPopup";
        public const string SettingsPopup = "SettingsPopup";
        public const string PausePopup = "PausePopup";
        public const string MainSceneScreen = "MainSceneScreen";
    }
}
