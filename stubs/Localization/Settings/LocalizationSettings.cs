// Stand-in for Unity's Localization package (UnityEngine.Localization.Settings): LocalizationSettings, the available
// locales and the string database. The available locales are the files of Resources/Localization, in the order
// Resources lists them (by code, ordinal); the first of them is selected at start (the stand-in's startup locale
// selector). Everything is read synchronously, so table operations are finished when handed out. A missing table or
// entry reads as the package's own "No translation found for '<key>' in <table>". Cleared when the world is reset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.StandIn;

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        private static LocalesProvider _availableLocales;
        private static Locale _selectedLocale;

        public static event Action<Locale> SelectedLocaleChanged;

        public static LocalesProvider AvailableLocales
        {
            get
            {
                EnsureLoaded();
                return _availableLocales;
            }
        }

        public static Locale SelectedLocale
        {
            get
            {
                EnsureLoaded();
                return _selectedLocale;
            }
            set
            {
                EnsureLoaded();
                if (_selectedLocale == value)
                    return;

                _selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();

        private static void EnsureLoaded()
        {
            if (_availableLocales != null)
                return;

            Engine.Resetting -= OnResetting;
            Engine.Resetting += OnResetting;

            List<Locale> locales = Resources.StandInList("Localization")
                .Select(code => new Locale(code))
                .ToList();
            _availableLocales = new LocalesProvider(locales);
            _selectedLocale = locales.FirstOrDefault();
        }

        private static void OnResetting()
        {
            _availableLocales = null;
            _selectedLocale = null;
            SelectedLocaleChanged = null;
        }
    }

    public class LocalesProvider
    {
        private readonly List<Locale> _locales;

        internal LocalesProvider(List<Locale> locales)
        {
            _locales = locales;
        }

        /// <summary>The locale with this code, or null.</summary>
        public Locale GetLocale(string code) => _locales.FirstOrDefault(locale => locale.Identifier.Code == code);
    }

    public class LocalizedStringDatabase
    {
        internal LocalizedStringDatabase()
        {
        }

        /// <summary>The table of the selected locale; the operation fails when that locale has no such table.</summary>
        public AsyncOperationHandle<StringTable> GetTableAsync(string tableReference)
        {
            StringTable table = LocalizationSettings.SelectedLocale?.GetTable(tableReference);
            AsyncOperationStatus status = table != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            return new AsyncOperationHandle<StringTable>(status, table);
        }

        public string GetLocalizedString(string tableReference, string tableEntryReference)
        {
            string value = LocalizationSettings.SelectedLocale?.GetTable(tableReference)?.GetEntry(tableEntryReference)?.Value;
            return value ?? $"No translation found for '{tableEntryReference}' in {tableReference}";
        }
    }
}
