// Stand-in for Unity's Localization package (UnityEngine.Localization): Locale and LocaleIdentifier. A locale is one
// file Resources/Localization/<code>.json, {"Table": {"Key": "Text"}}, read through Resources the first time one of its
// tables is asked for.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public LocaleIdentifier(string code)
        {
            Code = code;
        }

        public string Code { get; }
    }

    public class Locale
    {
        private Dictionary<string, StringTable> _tables;

        internal Locale(string code)
        {
            Identifier = new LocaleIdentifier(code);
        }

        public LocaleIdentifier Identifier { get; }

        /// <summary>The named table of this locale, or null when its file has none.</summary>
        internal StringTable GetTable(string tableName)
        {
            if (_tables == null)
                _tables = ReadTables();

            return _tables.TryGetValue(tableName, out StringTable table) ? table : null;
        }

        private Dictionary<string, StringTable> ReadTables()
        {
            var tables = new Dictionary<string, StringTable>();
            TextAsset file = Resources.Load<TextAsset>("Localization/" + Identifier.Code);
            if (file == null)
                return tables;

            using (JsonDocument document = JsonDocument.Parse(file.text))
            {
                foreach (JsonProperty table in document.RootElement.EnumerateObject())
                {
                    var entries = new Dictionary<string, string>();
                    foreach (JsonProperty entry in table.Value.EnumerateObject())
                        entries[entry.Name] = entry.Value.GetString();
                    tables[table.Name] = new StringTable(entries);
                }
            }

            return tables;
        }
    }
}
