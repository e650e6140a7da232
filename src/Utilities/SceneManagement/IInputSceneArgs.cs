/*
 * Declares an empty class that carries no data or behavior.
 */
namespace _Project.Develop.Runtime.Utilities.SceneManagement
{
    public class IInputSceneArgs
    {
    }
}
