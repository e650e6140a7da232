/*
 * Carries the arguments for the comic scene: which comic to play and the name of the scene to load
 * afterwards, both fixed at construction.
 */
using _Project.Develop.Runtime.Utilities.SceneManagement;

namespace _Project.Develop.Runtime.Comics
{
    public sealed class ComicInputArgs : IInputSceneArgs
    {
        public ComicId Comic { get; }
        public string NextScene { get; }

        public ComicInputArgs(ComicId comic, string nextScene)
        {
            Comic = comic;
            NextScene = nextScene;
        }
    }
}
