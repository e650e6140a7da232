/*
 * Holds the current application state. On each real change it switches the input mode, freezes or
 * resumes time, and then raises Changed with the new state.
 */
using System;
using _Project.Develop.Runtime.Utilities.Input.Common;
using UnityEngine;

namespace _Project.Develop.Runtime.Infrastructure.AppStates
{
    public class AppStateService
    {
        private readonly ICommonInput _input;

        public event Action<AppState> Changed;

        public AppState Current { get; private set; }

        public AppStateService(ICommonInput input)
        {
            _input = input ?? throw new ArgumentNullException(nameof(input));
        }

        public void SetState(AppState state)
        {
            // The mode is mapped before the equality check, so an undefined state throws even when
            // it equals Current.
            CommonInputMode mode = state switch
            {
                AppState.Loading => CommonInputMode.Disabled,
                AppState.MainMenu => CommonInputMode.UI,
                AppState.Gameplay => CommonInputMode.Gameplay,
                AppState.Paused => CommonInputMode.UI,
                AppState.Dead => CommonInputMode.UI,
                AppState.Cutscene => CommonInputMode.UI,
                _ => throw new ArgumentOutOfRangeException(nameof(state))
            };

            if (Current == state)
                return;

            // Paused and Dead freeze time, and time resumes only on leaving one of them, so a move
            // from Paused to Dead keeps the time scale at zero.
            if (state == AppState.Paused || state == AppState.Dead)
                Time.timeScale = 0f;
            else if (Current == AppState.Paused || Current == AppState.Dead)
                Time.timeScale = 1f;

            _input.SetMode(mode);
            Current = state;
            Changed?.Invoke(state);
        }
    }
}
