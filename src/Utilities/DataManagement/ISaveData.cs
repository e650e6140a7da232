namespace _Project.Develop.Runtime.Utilities.DataManagement
{
    /// <summary>
    /// Marks a class as data that the save-load service stores under its own key.
    /// </summary>
    public interface ISaveData
    {
    }
}
