/*
 * Copies an object's state into save data, the counterpart of IDataReader.
 */
namespace _Project.Develop.Runtime.Utilities.DataManagement.DataProviders
{
    public interface IDataWriter<in TData> where TData : ISaveData
    {
        void WriteTo(TData data);
    }
}
