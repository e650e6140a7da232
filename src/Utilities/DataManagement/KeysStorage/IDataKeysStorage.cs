/*
 * Maps each save data type to the string key it is stored under.
 */
namespace _Project.Develop.Runtime.Utilities.DataManagement.KeysStorage
{
    public interface IDataKeysStorage
    {
        string GetKeyFor<TData>() where TData : ISaveData;
    }
}
