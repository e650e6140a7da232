using UnityEngine;

namespace _Project.Develop.Runtime.Utilities.DataManagement.Serializers
{
    /// <summary>
    /// JSON through JsonUtility, so only serializable fields are written, and text that is not
    /// valid JSON throws on deserialization.
    /// </summary>
    public class JsonSerializer : ISerializer
    {
        public string Serialize<TData>(TData data)
        {
            return JsonUtility.ToJson(data);
        }

        public TData Deserialize<TData>(string serializedData)
        {
            return JsonUtility.FromJson<TData>(serializedData);
        }
    }
}
