/*
 * Drives the settings popup: it fills the view's controls from a snapshot of the settings service,
 * tracks whether the edited values differ from the last applied snapshot to enable Apply, and on
 * Apply writes a full settings object back to the service, applies it and saves it through the
 * data provider. A failed apply or save rolls the service back to the settings taken just before.
 * Initialize must run first, since it creates the snapshot and the resolution list that every
 * handler and the HasChanges check read, and Dispose undoes its subscriptions. The _saving,
 * _closing and _disposed flags make the handlers ignore input while a save is awaited, after close
 * is requested, or once torn down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _Project.Develop.Runtime.UI.Core.Popup;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.DataManagement;
using _Project.Develop.Runtime.Utilities.DataManagement.DataProviders;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.Settings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;

namespace _Project.Develop.Runtime.UI.Settings
{
    public class SettingsPopupPresenter : PopupPresenterBase
    {
        private readonly SettingsPopupView _view;
        private readonly SettingsService _settings;
        private readonly SettingsDataProvider _dataProvider;
        private readonly ICommonInput _input;

        /// <summary>
        /// _closing is set once in RequestClose and never cleared here, so after a close request
        /// all handlers stay inert.
        /// </summary>
        private bool _saving;
        private bool _closing;
        private bool _disposed;
        /// <summary>
        /// Baseline that HasChanges compares against; replaced only by Initialize and by a
        /// successful apply.
        /// </summary>
        private SettingsData _appliedSettings;
        /// <summary>
        /// Selectable resolutions sorted by width then height; the view's resolution index points
        /// into this array, and it can grow when the video tab is reset.
        /// </summary>
        private Vector2Int[] _resolutions;

        /// <summary>
        /// Index order must match the option labels added in RefreshLocalizedOptions, because view
        /// indices are read straight into this array.
        /// </summary>
        private readonly FullScreenMode[] _screenModes =
        {
            FullScreenMode.FullScreenWindow,
            FullScreenMode.Windowed
        };

        /// <summary>
        /// Same ordering rule: six entries matching the six frame-rate labels, with Unlimited last.
        /// </summary>
        private readonly FrameRateLimit[] _frameRates =
        {
            FrameRateLimit.FPS30,
            FrameRateLimit.FPS60,
            FrameRateLimit.FPS120,
            FrameRateLimit.FPS144,
            FrameRateLimit.FPS240,
            FrameRateLimit.Unlimited
        };

        public SettingsPopupPresenter(
            ICoroutinesPerformer coroutines,
            SettingsPopupView view,
            SettingsService settings,
            SettingsDataProvider dataProvider,
            ICommonInput input)
            : base(coroutines)
        {
            _view = view;
            _settings = settings;
            _dataProvider = dataProvider;
            _input = input;
        }

        /// <summary>
        /// These map the view's current dropdown indices into the arrays above, so they assume each
        /// index is within range.
        /// </summary>
        private Vector2Int SelectedResolution => _resolutions[_view.ResolutionIndex];
        private FullScreenMode SelectedScreenMode => _screenModes[_view.ScreenModeIndex];
        private FrameRateLimit SelectedFrameRate => _frameRates[_view.FrameRateIndex];

        protected override PopupViewBase PopupView => _view;

        public GameObject FirstSelected => _view.FirstSelected;

        public override void Initialize()
        {
            base.Initialize();

            // The snapshot must exist before the calls below, which read it; InitializeResolutions
            // must also precede RefreshVideoValues, which looks the applied resolution up in
            // _resolutions.
            _appliedSettings = _settings.GetSnapshot();
            _view.SetMouseSensitivityRange(_settings.MinMouseSensitivity, _settings.MaxMouseSensitivity);
            _view.SetMouseSensitivity(_appliedSettings.MouseSensitivity);
            InitializeResolutions();
            RefreshLocalizedOptions();
            RefreshVideoValues();
            _view.SetValues(
                _appliedSettings.MasterVolume,
                _appliedSettings.MusicVolume,
                _appliedSettings.SfxVolume);

            _view.ApplyClicked += OnApplyClicked;
            _view.CancelClicked += OnCancelClicked;
            // The input's cancel action is routed to the same handler as the Cancel button, with
            // the same guards.
            _input.CancelPressed += OnCancelClicked;
            _view.ResetClicked += OnResetClicked;
            _view.ValuesChanged += RefreshApplyButton;
            // Sets the Apply button's initial state explicitly rather than waiting for a
            // ValuesChanged event.
            RefreshApplyButton();
        }

        private void RefreshLocalizedOptions()
        {
            // Known quality level names map to fixed labels, with Mobile sharing Low's label and
            // PC sharing High's; any other name is shown unchanged, so the list keeps one entry
            // per quality level and indices stay aligned with QualitySettings.
            _view.SetQualityOptions(QualitySettings.names.Select(name => name switch
            {
                "Mobile" or "Low" => "Низкое",
                "Medium" => "Среднее",
                "PC" or "High" => "Высокое",
                "Very Low" => "Очень низкое",
                "Very High" => "Очень высокое",
                "Ultra" => "Максимальное",
                _ => name
            }).ToList());
            _view.SetScreenModeOptions(new List<string>
            {
                LocalizationSettings.StringDatabase.GetLocalizedString("UI", "Settings.ScreenMode.Fullscreen"),
                LocalizationSettings.StringDatabase.GetLocalizedString("UI", "Settings.ScreenMode.Windowed")
            });
            // Labels follow _frameRates order; only the Unlimited label comes from the
            // localization table.
            _view.SetFrameRateOptions(new List<string>
            {
                "30",
                "60",
                "120",
                "144",
                "240",
                LocalizationSettings.StringDatabase.GetLocalizedString("UI", "Settings.FrameRate.Unlimited")
            });
        }

        public override void Dispose()
        {
            // Set before unsubscribing so an apply still awaiting its save sees it and leaves the
            // view alone.
            _disposed = true;
            _view.ApplyClicked -= OnApplyClicked;
            _view.CancelClicked -= OnCancelClicked;
            _input.CancelPressed -= OnCancelClicked;
            _view.ResetClicked -= OnResetClicked;
            _view.ValuesChanged -= RefreshApplyButton;
            base.Dispose();
        }

        /// <summary>
        /// async void: every exception is caught inside, because nothing awaits this handler to
        /// observe one.
        /// </summary>
        private async void OnApplyClicked()
        {
            // HasChanges is rechecked here, so an Apply with nothing edited does nothing.
            if (_disposed || _saving || _closing || !HasChanges)
                return;

            // _saving and the disabled view block a second apply, a cancel or a reset while the
            // save is awaited.
            _saving = true;
            _view.SetInteractable(false);
            SettingsData previousSettings = null;
            bool settingsUpdated = false;
            bool appliedSuccessfully = false;

            try
            {
                // A fresh snapshot from the service, rather than _appliedSettings, is both the
                // base for the new settings and the rollback target; cloning keeps it unmodified
                // and carries over any fields the popup does not edit.
                previousSettings = _settings.GetSnapshot();
                SettingsData settingsToApply = previousSettings.Clone();
                settingsToApply.MasterVolume = _view.MasterVolume;
                settingsToApply.MusicVolume = _view.MusicVolume;
                settingsToApply.SfxVolume = _view.SfxVolume;
                settingsToApply.MouseSensitivity = _view.MouseSensitivity;
                Vector2Int selectedResolution = SelectedResolution;
                settingsToApply.ResolutionWidth = selectedResolution.x;
                settingsToApply.ResolutionHeight = selectedResolution.y;
                settingsToApply.ScreenMode = SelectedScreenMode;
                settingsToApply.FrameRateLimit = SelectedFrameRate;
                settingsToApply.QualityIndex = _view.QualityIndex;
                settingsToApply.IsVSyncEnabled = _view.IsVSyncEnabled;

                _settings.UpdateSettings(settingsToApply);
                // Marks that the service now holds new values, so the catch block knows to roll
                // back; if UpdateSettings itself throws, no rollback runs.
                settingsUpdated = true;
                _settings.ApplySettings();

                SaveResult result = await _dataProvider.SaveAsync();
                // A failed save is turned into an exception so it takes the same rollback path as
                // a failure while applying.
                if (!result.IsSuccess)
                    throw new InvalidOperationException($"Could not save settings: {result.Error}");

                // The baseline is re-read from the service after saving, so HasChanges compares
                // against what the service now holds.
                _appliedSettings = _settings.GetSnapshot();
                appliedSuccessfully = true;

                // The popup may have been disposed during the await; the view is then not touched.
                if (!_disposed)
                {
                    _view.SetMouseSensitivity(_appliedSettings.MouseSensitivity);
                    _view.SetValues(
                        _appliedSettings.MasterVolume,
                        _appliedSettings.MusicVolume,
                        _appliedSettings.SfxVolume);
                    RefreshLocalizedOptions();
                    RefreshVideoValues();
                }
            }
            catch (Exception exception)
            {
                // Rollback restores and reapplies the earlier settings in the service but does not
                // save again; a rollback error is logged on its own, and the original exception is
                // still logged after it.
                if (settingsUpdated)
                {
                    try
                    {
                        _settings.UpdateSettings(previousSettings);
                        _settings.ApplySettings();
                    }
                    catch (Exception rollbackException)
                    {
                        Debug.LogException(rollbackException);
                    }
                }

                Debug.LogException(exception);
            }
            finally
            {
                // Cleared before RefreshApplyButton, which reports no Apply available while a save
                // is running.
                _saving = false;

                if (!_disposed)
                {
                    _view.SetInteractable(true);
                    RefreshApplyButton();

                    // Focus moves to the view's after-apply target only on success and only when
                    // an EventSystem exists.
                    if (appliedSuccessfully && EventSystem.current != null)
                        EventSystem.current.SetSelectedGameObject(_view.AfterApplySelected);
                }
            }
        }

        private void OnCancelClicked()
        {
            if (_disposed || _saving || _closing)
                return;

            RequestClose();
        }

        private void RequestClose()
        {
            // Set before OnCloseRequest so clicks arriving while the popup closes are ignored.
            _closing = true;
            OnCloseRequest();
        }

        /// <summary>
        /// Volumes and mouse sensitivity use Mathf.Approximately so tiny float differences from
        /// sliders do not count as edits; the rest are exact comparisons of indices, enums and the
        /// selected width and height.
        /// </summary>
        private bool HasChanges =>
            !Mathf.Approximately(_view.MasterVolume, _appliedSettings.MasterVolume) ||
            !Mathf.Approximately(_view.MusicVolume, _appliedSettings.MusicVolume) ||
            !Mathf.Approximately(_view.SfxVolume, _appliedSettings.SfxVolume) ||
            _view.QualityIndex != _appliedSettings.QualityIndex ||
            _view.IsVSyncEnabled != _appliedSettings.IsVSyncEnabled ||
            SelectedScreenMode != _appliedSettings.ScreenMode ||
            SelectedFrameRate != _appliedSettings.FrameRateLimit ||
            SelectedResolution.x != _appliedSettings.ResolutionWidth ||
            SelectedResolution.y != _appliedSettings.ResolutionHeight ||
            !Mathf.Approximately(_view.MouseSensitivity, _appliedSettings.MouseSensitivity);

        private void RefreshApplyButton()
        {
            if (_disposed)
                return;

            // Apply is available only with pending changes and no save or close in progress.
            _view.SetApplyAvailable(!_saving && !_closing && HasChanges);
        }

        private void RefreshVideoValues()
        {
            // Screen mode and frame rate fall back to index 0 (FullScreenWindow, FPS30) when the
            // applied value is not in the array; the resolution index is passed without that
            // fallback.
            _view.SetVideoValues(
                _appliedSettings.QualityIndex,
                _appliedSettings.IsVSyncEnabled,
                Mathf.Max(0, Array.IndexOf(_screenModes, _appliedSettings.ScreenMode)),
                Mathf.Max(0, Array.IndexOf(_frameRates, _appliedSettings.FrameRateLimit)));
            _view.SetResolutionIndex(Array.IndexOf(_resolutions,
                new Vector2Int(_appliedSettings.ResolutionWidth, _appliedSettings.ResolutionHeight)));
        }

        private void InitializeResolutions()
        {
            Vector2Int applied = new(_appliedSettings.ResolutionWidth, _appliedSettings.ResolutionHeight);
            // Screen.resolutions can list one size at several refresh rates; mapping to width and
            // height then Distinct collapses them, and appending the applied size keeps the
            // current setting selectable even if unlisted. Example: 1280×720, 1920×1080@60,
            // 1920×1080@144 plus applied 1600×900 gives 1280×720, 1600×900, 1920×1080.
            _resolutions = Screen.resolutions
                .Select(resolution => new Vector2Int(resolution.width, resolution.height))
                .Append(applied)
                .Distinct()
                .OrderBy(resolution => resolution.x)
                .ThenBy(resolution => resolution.y)
                .ToArray();

            List<string> labels = _resolutions
                .Select(resolution => $"{resolution.x} × {resolution.y}")
                .ToList();
            _view.SetResolutionOptions(labels, Array.IndexOf(_resolutions, applied));
        }

        /// <summary>
        /// Reset changes only the view for the given tab (0 video, 1 audio, 2 mouse); the service
        /// is untouched until Apply, and an unknown tab returns without refreshing Apply.
        /// </summary>
        private void OnResetClicked(int tabIndex)
        {
            if (_disposed || _saving || _closing)
                return;

            SettingsData defaults = _settings.GetDefaultSettings();
            switch (tabIndex)
            {
                case 0:
                    Vector2Int defaultResolution = new(defaults.ResolutionWidth, defaults.ResolutionHeight);
                    int resolutionIndex = Array.IndexOf(_resolutions, defaultResolution);
                    // A default resolution missing from the list is inserted in sorted order and
                    // the whole option list is rebuilt, since existing indices may shift.
                    if (resolutionIndex < 0)
                    {
                        _resolutions = _resolutions
                            .Append(defaultResolution)
                            .OrderBy(item => item.x)
                            .ThenBy(item => item.y)
                            .ToArray();
                        resolutionIndex = Array.IndexOf(_resolutions, defaultResolution);
                        _view.SetResolutionOptions(
                            _resolutions.Select(item => $"{item.x} × {item.y}").ToList(),
                            resolutionIndex);
                    }
                    else
                    {
                        _view.SetResolutionIndex(resolutionIndex);
                    }
                    _view.SetVideoValues(
                        defaults.QualityIndex,
                        defaults.IsVSyncEnabled,
                        Mathf.Max(0, Array.IndexOf(_screenModes, defaults.ScreenMode)),
                        Mathf.Max(0, Array.IndexOf(_frameRates, defaults.FrameRateLimit)));
                    break;
                case 1:
                    _view.SetValues(defaults.MasterVolume, defaults.MusicVolume, defaults.SfxVolume);
                    break;
                case 2:
                    _view.SetMouseSensitivity(defaults.MouseSensitivity);
                    break;
                default:
                    return;
            }

            // Reset values may or may not match the baseline, so Apply availability is recomputed.
            RefreshApplyButton();
        }
    }
}
