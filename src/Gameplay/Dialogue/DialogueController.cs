/*
 * Each tick during an active dialogue in gameplay input mode, closes a dialogue tied to a source
 * once the hero is missing or too far away. Otherwise an interact press advances the dialogue to
 * its next line. Disabling the controller closes any dialogue.
 */
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Utilities.Controllers;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.Input.Contracts;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Dialogue
{
    public sealed class DialogueController : Controller
    {
        private readonly DialogueState _state;
        private readonly ICharacterInput _input;
        private readonly Transform _hero;
        private readonly InteractionConfig _config;

        public DialogueController(DialogueState state, ICharacterInput input, Transform hero, InteractionConfig config)
        {
            _state = state;
            _input = input;
            _hero = hero;
            _config = config;
        }

        protected override void UpdateLogic(float deltaTime)
        {
            if (!_state.IsActive || _input.CurrentMode != CommonInputMode.Gameplay) return;
            // Distance is measured in the XY plane, squared, so a close distance of 3 compares
            // against 9. A source or hero that has been destroyed also closes the dialogue.
            if (_state.TracksSource && (_state.Source == null || _hero == null ||
                ((Vector2)(_state.Source.position - _hero.position)).sqrMagnitude >
                _config.DialogueCloseDistance * _config.DialogueCloseDistance))
            {
                _state.Close();
                // Any pending interact press is consumed on the tick of closing, so a press in
                // that same tick does not go on to other controllers.
                _input.TryConsumeInteract();
                return;
            }
            // No advance happens on the frame the dialogue started, so the press that opened it
            // cannot also skip the first line.
            if (_state.StartedFrame != Time.frameCount && _input.TryConsumeInteract()) _state.Advance();
        }

        protected override void OnDisable() => _state.Close();
    }
}
