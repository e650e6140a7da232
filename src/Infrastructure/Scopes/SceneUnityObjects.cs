namespace _Project.Develop.Runtime.Infrastructure.Scopes
{
    /// <summary>
    /// Owns the Unity objects created for the current scene. They are destroyed when the scene
    /// container is disposed, before the next scene loads.
    /// </summary>
    public class SceneUnityObjects : UnityObjectsOwner
    {
    }
}
