using System;

namespace _Project.Develop.Runtime.Utilities.DataManagement
{
    /// <summary>
    /// The saved player progress. Nothing reads or writes progress yet, so it holds no fields.
    /// </summary>
    [Serializable]
    public class PlayerData : ISaveData
    {
    }
}
