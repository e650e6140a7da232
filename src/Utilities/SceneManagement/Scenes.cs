/*
 * Holds scene name constants; Gameplay and Comic map to names ending in "Scene", unlike their
 * field names.
 */
namespace _Project.Develop.Runtime.Utilities.SceneManagement
{
    public class Scenes
    {
        public const string GameEntryPoint = "GameEntryPoint";
        public const string Empty = "Empty";
        public const string MainScene = "MainScene";
        public const string Gameplay = "GameplayScene";
        public const string Comic = "ComicScene";
    }
}
