namespace _Project.Develop.Runtime.Infrastructure.Scopes
{
    /// <summary>
    /// Owns the Unity objects of project-wide services. They live until the project container is
    /// disposed; each service keeps itself across scene loads.
    /// </summary>
    public class ProjectUnityObjects : UnityObjectsOwner
    {
    }
}
