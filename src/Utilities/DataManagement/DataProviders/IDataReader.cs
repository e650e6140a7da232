/*
 * Fills an object's state from save data. The contravariant type parameter lets a reader of a base
 * data type serve a derived one.
 */
using _Project.Develop.Runtime.Utilities.DataManagement.DataRepository;

namespace _Project.Develop.Runtime.Utilities.DataManagement.DataProviders
{
    public interface IDataReader<in TData> where TData : ISaveData
    {
        void ReadFrom(TData data);
    }
}
