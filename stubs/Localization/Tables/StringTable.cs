// Stand-in for Unity's Localization package (UnityEngine.Localization.Tables): StringTable and StringTableEntry, one
// table of a locale file as read by Locale.
using System.Collections.Generic;

namespace UnityEngine.Localization.Tables
{
    public class StringTable
    {
        private readonly Dictionary<string, StringTableEntry> _entries = new Dictionary<string, StringTableEntry>();

        internal StringTable(Dictionary<string, string> entries)
        {
            foreach (KeyValuePair<string, string> entry in entries)
                _entries[entry.Key] = new StringTableEntry(entry.Value);
        }

        /// <summary>The entry with this key, or null.</summary>
        public StringTableEntry GetEntry(string key) => _entries.TryGetValue(key, out StringTableEntry entry) ? entry : null;
    }

    public class StringTableEntry
    {
        internal StringTableEntry(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
