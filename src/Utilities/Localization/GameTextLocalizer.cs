/*
 * Loads the "Game" string table asynchronously and reloads it whenever the selected locale
 * changes. Changed is raised when the newest load finishes, whether it succeeded or not. Get looks
 * up an entry keyed by area and source, and returns the source text when the table is missing or
 * has no such entry.
 */
using System;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Utilities.Foundation.Text;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace _Project.Develop.Runtime.Utilities.Localization
{
    public class GameTextLocalizer : ITextLocalizer, IInitializable, IDisposable
    {
        private StringTable _table;
        private int _request;
        private bool _disposed;

        public event Action Changed;

        public void Initialize()
        {
            LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
            LoadTable();
        }

        private void OnLocaleChanged(Locale locale) => LoadTable();

        private void LoadTable()
        {
            // Each load takes a new request number; a completion whose number is no longer
            // current, or that arrives after Dispose, is ignored, so an older locale cannot
            // overwrite a newer one.
            var request = ++_request;
            _table = null;
            var op = LocalizationSettings.StringDatabase.GetTableAsync("Game");
            op.Completed += completed =>
            {
                if (_disposed || request != _request) return;
                if (completed.Status == AsyncOperationStatus.Succeeded) _table = completed.Result;
                Changed?.Invoke();
            };
        }

        public string Get(string area, string source)
        {
            if (string.IsNullOrEmpty(source)) return source;
            // For area "Menu" and source "Play" the key is "Menu.Play"; when it is absent or the
            // table is still loading, "Play" is returned.
            var value = _table?.GetEntry(area + "." + source)?.Value;
            return value != null ? value : source;
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
            _table = null;
            Changed = null;
        }
    }
}
