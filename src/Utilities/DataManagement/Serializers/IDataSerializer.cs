/*
 * Converts typed data to a string and back, as a generic pair of operations.
 */
namespace _Project.Develop.Runtime.Utilities.DataManagement.Serializers
{
    public interface IDataSerializer
    {
        string Serialize<TData>(TData data);
        TData Deserialize<TData>(string serializedData);
    }
}
