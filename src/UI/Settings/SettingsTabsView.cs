/*
 * Switches settings tabs so that one panel shows at a time, and rebuilds explicit keyboard
 * navigation between tab buttons, the current tab's controls and a shared footer row. On enable it
 * adds one click handler per tab and shows tab 0. On disable it removes them and resets the index
 * to -1, so the next enable starts at tab 0 again. Navigation links only active, enabled and
 * interactable controls, so it must be rebuilt after interactivity changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Settings
{
	public class SettingsTabsView : MonoBehaviour
	{
		/// <summary>
		/// Panel is visible only while its tab is current; Controls are chained top to bottom in
		/// array order.
		/// </summary>
		[Serializable]
		private class Tab
		{
			public Button Button;
			public GameObject Panel;
			public Selectable[] Controls;
		}

		[SerializeField] private Tab[] _tabs;
		[SerializeField] private Selectable[] _footerControls;

		private int _currentIndex = -1;
		/// <summary>
		/// The exact delegates are kept so OnDisable can remove them.
		/// </summary>
		private UnityEngine.Events.UnityAction[] _handlers;
		public int CurrentIndex => _currentIndex;
		public event Action<int> TabChanged;

		private void OnEnable()
		{
			_handlers = new UnityEngine.Events.UnityAction[_tabs.Length];
			for (int i = 0; i < _tabs.Length; i++)
			{
				// A fresh copy for each pass, so each lambda captures its own index.
				int tabIndex = i;
				_handlers[i] = () => ShowTab(tabIndex);
				_tabs[i].Button.onClick.AddListener(_handlers[i]);
			}

			if (_tabs.Length > 0)
			{
				ShowTab(0);
			}
		}

		private void OnDisable()
		{
			for (int i = 0; i < _tabs.Length; i++)
			{
				_tabs[i].Button.onClick.RemoveListener(_handlers[i]);
			}
			_currentIndex = -1;
		}

		public void ShowTab(int index)
		{
			if (index < 0 || index >= _tabs.Length)
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}

			// Selecting the current tab again neither rebuilds navigation nor raises TabChanged.
			if (_currentIndex == index)
			{
				return;
			}

			for (int i = 0; i < _tabs.Length; i++)
			{
				_tabs[i].Panel.SetActive(i == index);
			}
			_currentIndex = index;
			RefreshNavigation();
			TabChanged?.Invoke(index);
		}

		public void RefreshNavigation()
		{
			if (_currentIndex < 0)
			{
				return;
			}

			Tab current = _tabs[_currentIndex];
			List<Selectable> controls = GetAvailable(current.Controls);
			List<Selectable> footer = GetAvailable(_footerControls);
			// Fallbacks: with no usable controls, down from the tabs goes to the first footer
			// control, or to the current tab button if the footer is empty too.
			Selectable firstFooter = footer.Count > 0 ? footer[0] : current.Button;
			Selectable firstContent = controls.Count > 0 ? controls[0] : firstFooter;
			Selectable lastContent = controls.Count > 0 ? controls[controls.Count - 1] : current.Button;

			for (int i = 0; i < _tabs.Length; i++)
			{
				Navigation navigation = _tabs[i].Button.navigation;
				navigation.mode = Navigation.Mode.Explicit;
				// Wraps around: with 3 tabs, left from tab 0 goes to (0 + 3 - 1) % 3 = 2, and
				// right from tab 2 goes to 0.
				navigation.selectOnLeft = _tabs[(i + _tabs.Length - 1) % _tabs.Length].Button;
				navigation.selectOnRight = _tabs[(i + 1) % _tabs.Length].Button;
				navigation.selectOnUp = null;
				navigation.selectOnDown = firstContent;
				_tabs[i].Button.navigation = navigation;
			}

			for (int i = 0; i < controls.Count; i++)
			{
				Navigation navigation = controls[i].navigation;
				navigation.mode = Navigation.Mode.Explicit;
				navigation.selectOnUp = i > 0 ? controls[i - 1] : current.Button;
				navigation.selectOnDown = i < controls.Count - 1 ? controls[i + 1] : firstFooter;
				controls[i].navigation = navigation;
			}

			for (int i = 0; i < footer.Count; i++)
			{
				Navigation navigation = footer[i].navigation;
				navigation.mode = Navigation.Mode.Explicit;
				// Every footer control leads up to the last content control; left and right stop
				// at the row's ends instead of wrapping.
				navigation.selectOnUp = lastContent;
				navigation.selectOnDown = null;
				navigation.selectOnLeft = i > 0 ? footer[i - 1] : null;
				navigation.selectOnRight = i < footer.Count - 1 ? footer[i + 1] : null;
				footer[i].navigation = navigation;
			}
		}

		private static List<Selectable> GetAvailable(Selectable[] items)
		{
			var available = new List<Selectable>();
			if (items == null)
			{
				return available;
		}

			foreach (Selectable item in items)
			{
				// Inactive, disabled, non-interactable or null entries are skipped, so navigation
				// jumps over them.
				if (item != null && item.isActiveAndEnabled && item.IsInteractable())
				{
			available.Add(item);
				}
		}

			return available;
		}
	}
}
