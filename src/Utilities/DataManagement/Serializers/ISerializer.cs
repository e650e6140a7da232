namespace _Project.Develop.Runtime.Utilities.DataManagement.Serializers
{
    /// <summary>
    /// The serializer the save-load service takes. Its members are IDataSerializer's.
    /// </summary>
    public interface ISerializer : IDataSerializer
    {
    }
}
