/*
 * Exposes the settings popup's sliders, dropdowns and toggle as read-only values. It turns control
 * events into ApplyClicked, CancelClicked, ResetClicked (with the current tab index) and
 * ValuesChanged for any edit. Values and options set from code use the WithoutNotify variants, so
 * only user edits raise ValuesChanged. Listeners attach in OnEnable and detach in OnDisable, so
 * events fire only while the popup is active. Every interactivity change rebuilds tab navigation,
 * which skips non-interactable controls.
 */
using System;
using System.Collections.Generic;
using _Project.Develop.Runtime.UI.Core.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Settings
{
    public class SettingsPopupView : PopupViewBase
    {
        [SerializeField] private Slider _masterVolume;
        [SerializeField] private Slider _musicVolume;
        [SerializeField] private Slider _sfxVolume;
        [SerializeField] private Slider _mouseSensitivity;
        [SerializeField] private Button _applyButton;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _firstTabButton;
        [SerializeField] private SettingsTabsView _tabsView;
        [SerializeField] private TMP_Dropdown _screenMode;
        [SerializeField] private TMP_Dropdown _resolution;
        [SerializeField] private TMP_Dropdown _frameRate;
        [SerializeField] private TMP_Dropdown _quality;
		[SerializeField] private Toggle _vSync;
		[SerializeField] private Button _resetButton;

		/// <summary>
		/// Indices refer to the option lists last passed to the matching Set*Options method.
		/// </summary>
		public int ScreenModeIndex => _screenMode.value;
		public int ResolutionIndex => _resolution.value;
		public int FrameRateIndex => _frameRate.value;
		public int QualityIndex => _quality.value;
		public bool IsVSyncEnabled => _vSync.isOn;

		public event Action ApplyClicked;
		public event Action CancelClicked;
		/// <summary>
		/// Carries the current tab index, so a reset can target one tab.
		/// </summary>
		public event Action<int> ResetClicked;
		public event Action ValuesChanged;

		public float MasterVolume => _masterVolume.value;
		public float MusicVolume => _musicVolume.value;
		public float SfxVolume => _sfxVolume.value;
		public float MouseSensitivity => _mouseSensitivity.value;
		/// <summary>
		/// Initial focus goes to the first tab button.
		/// </summary>
		public GameObject FirstSelected => _firstTabButton.gameObject;
		/// <summary>
		/// Points to the cancel button, not to Apply.
		/// </summary>
		public GameObject AfterApplySelected => _cancelButton.gameObject;

		/// <summary>
		/// Raises no ValuesChanged; mouse sensitivity is set separately.
		/// </summary>
		public void SetValues(float masterVolume, float musicVolume, float sfxVolume)
		{
			_masterVolume.SetValueWithoutNotify(masterVolume);
			_musicVolume.SetValueWithoutNotify(musicVolume);
			_sfxVolume.SetValueWithoutNotify(sfxVolume);
		}

		/// <summary>
		/// Call this before SetMouseSensitivity, because a Slider clamps its value to the range:
		/// with a range of 0.1–5, setting 10 shows 5.
		/// </summary>
		public void SetMouseSensitivityRange(float min, float max)
		{
			_mouseSensitivity.minValue = min;
			_mouseSensitivity.maxValue = max;
		}

		public void SetMouseSensitivity(float value)
		{
			_mouseSensitivity.SetValueWithoutNotify(value);
		}

		/// <summary>
		/// Tab buttons are not in this list and stay usable. Navigation is rebuilt because it
		/// includes only interactable controls.
		/// </summary>
		public void SetInteractable(bool value)
		{
			_masterVolume.interactable = value;
			_musicVolume.interactable = value;
			_sfxVolume.interactable = value;
			_applyButton.interactable = value;
			_cancelButton.interactable = value;
			_resetButton.interactable = value;
			_screenMode.interactable = value;
			_resolution.interactable = value;
			_frameRate.interactable = value;
			_quality.interactable = value;
			_vSync.interactable = value;
			_mouseSensitivity.interactable = value;
			_tabsView.RefreshNavigation();
		}

		/// <summary>
		/// Changes Apply alone, leaving the other controls as they are.
		/// </summary>
		public void SetApplyAvailable(bool available)
		{
			_applyButton.interactable = available;
			_tabsView.RefreshNavigation();
		}

		/// <summary>
		/// Replaces the whole option list without choosing a value; SetVideoValues sets the
		/// selection.
		/// </summary>
		public void SetQualityOptions(List<string> names)
		{
			_quality.ClearOptions();
			_quality.AddOptions(names);
		}

		/// <summary>
		/// Each dropdown's shown label is refreshed right after its value is set.
		/// </summary>
		public void SetVideoValues(int qualityIndex, bool vSyncEnabled, int screenModeIndex, int frameRateIndex)
		{
			_quality.SetValueWithoutNotify(qualityIndex);
			_quality.RefreshShownValue();
			_vSync.SetIsOnWithoutNotify(vSyncEnabled);
			_screenMode.SetValueWithoutNotify(screenModeIndex);
			_screenMode.RefreshShownValue();
			_frameRate.SetValueWithoutNotify(frameRateIndex);
			_frameRate.RefreshShownValue();
		}

		public void SetScreenModeOptions(List<string> names)
		{
			_screenMode.ClearOptions();
			_screenMode.AddOptions(names);
		}

		public void SetFrameRateOptions(List<string> names)
		{
			_frameRate.ClearOptions();
			_frameRate.AddOptions(names);
		}

		/// <summary>
		/// Fills options and selects an index in one call, so the index must refer to the new list.
		/// </summary>
		public void SetResolutionOptions(List<string> names, int selected)
		{
			_resolution.ClearOptions();
			_resolution.AddOptions(names);
			SetResolutionIndex(selected);
		}

		/// <summary>
		/// Usable alone when the options stay the same and only the selection changes.
		/// </summary>
		public void SetResolutionIndex(int index)
		{
			_resolution.SetValueWithoutNotify(index);
			_resolution.RefreshShownValue();
		}

		/// <summary>
		/// Listeners are added on every enable and matched by removals in OnDisable, so they never
		/// stack.
		/// </summary>
		private void OnEnable()
		{
			_applyButton.onClick.AddListener(OnApplyClicked);
			_cancelButton.onClick.AddListener(OnCancelClicked);
			_resetButton.onClick.AddListener(OnResetClicked);
			_masterVolume.onValueChanged.AddListener(OnVolumeChanged);
			_musicVolume.onValueChanged.AddListener(OnVolumeChanged);
			_sfxVolume.onValueChanged.AddListener(OnVolumeChanged);
			_mouseSensitivity.onValueChanged.AddListener(OnSensitivityChanged);
			_screenMode.onValueChanged.AddListener(OnVideoOptionChanged);
			_resolution.onValueChanged.AddListener(OnVideoOptionChanged);
			_frameRate.onValueChanged.AddListener(OnVideoOptionChanged);
			_quality.onValueChanged.AddListener(OnQualityChanged);
			_vSync.onValueChanged.AddListener(OnVSyncChanged);
		}

		private void OnDisable()
		{
			_applyButton.onClick.RemoveListener(OnApplyClicked);
			_cancelButton.onClick.RemoveListener(OnCancelClicked);
			_resetButton.onClick.RemoveListener(OnResetClicked);
			_masterVolume.onValueChanged.RemoveListener(OnVolumeChanged);
			_musicVolume.onValueChanged.RemoveListener(OnVolumeChanged);
			_sfxVolume.onValueChanged.RemoveListener(OnVolumeChanged);
			_mouseSensitivity.onValueChanged.RemoveListener(OnSensitivityChanged);
			_screenMode.onValueChanged.RemoveListener(OnVideoOptionChanged);
			_resolution.onValueChanged.RemoveListener(OnVideoOptionChanged);
			_frameRate.onValueChanged.RemoveListener(OnVideoOptionChanged);
			_quality.onValueChanged.RemoveListener(OnQualityChanged);
			_vSync.onValueChanged.RemoveListener(OnVSyncChanged);
		}

		private void OnApplyClicked() => ApplyClicked?.Invoke();
		private void OnCancelClicked() => CancelClicked?.Invoke();
		
		/// <summary>
		/// The value arguments are ignored; listeners read current values through the properties.
		/// </summary>
		private void OnVolumeChanged(float value) => ValuesChanged?.Invoke();

		private void OnSensitivityChanged(float value) => ValuesChanged?.Invoke();

		private void OnQualityChanged(int value) => ValuesChanged?.Invoke();

		private void OnVSyncChanged(bool value) => ValuesChanged?.Invoke();

		private void OnVideoOptionChanged(int value) => ValuesChanged?.Invoke();

		/// <summary>
		/// CurrentIndex is -1 while the tabs view is disabled.
		/// </summary>
		private void OnResetClicked() => ResetClicked?.Invoke(_tabsView.CurrentIndex);
    }
}
