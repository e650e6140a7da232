/*
 * Turns per-frame input into horizontal movement and jumps for a character. Input reads as zero
 * while game time is fast-forwarding or dialogue blocks gameplay, and a step that would cross a
 * tent leash is cut to zero. Jumps use a buffer and a grace window: a press counts for up to 0.12
 * s before landing, and the ground counts for up to 0.12 s after leaving it. After each jump both
 * timers are pushed to float.MaxValue, and the Jumped event fires.
 */
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Utilities.Controllers;
using _Project.Develop.Runtime.Utilities.Input.Contracts;
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Characters.Controllers.Movement
{
    public class SideScrollerMovementController : Controller
    {
        private const float CoyoteTime = .12f, JumpBufferTime = .12f;
        private readonly Character _character;
        private readonly ICharacterInput _input;
        private readonly DialogueState _dialogue;
        private readonly GameTimeService _time;
        private readonly HeroMobilityService _mobility;
        private readonly TentService _tents;
        /// <summary>
        /// Only _sinceJumpPressed starts at float.MaxValue; _sinceGrounded starts at 0, so the
        /// first frame counts as grounded. Adding deltaTime to float.MaxValue rounds back to
        /// float.MaxValue, so these timers never reach infinity.
        /// </summary>
        private float _sinceGrounded, _sinceJumpPressed = float.MaxValue;
        public event Action Jumped;

        public SideScrollerMovementController(Character character, ICharacterInput input, DialogueState dialogue,
            GameTimeService time, HeroMobilityService mobility, TentService tents)
        { _character = character; _input = input; _dialogue = dialogue; _time = time; _mobility = mobility; _tents = tents; }

        protected override void UpdateLogic(float deltaTime)
        {
            if (_character == null || _character.IsScripted) return;
            _character.SetSpeedMultiplier(_mobility.SpeedMultiplier);

            bool controlLocked = _time.IsFastForwarding || _dialogue.BlocksGameplay;
            float move = controlLocked ? 0f : _input.Move;
            _character.SetMoveDirection(ApplyTentLeash(move));
            _sinceGrounded = _character.IsGrounded ? 0f : _sinceGrounded + deltaTime;
            // A press made while control is locked does not restart the buffer timer.
            _sinceJumpPressed = !controlLocked && _input.JumpPressed ? 0f : _sinceJumpPressed + deltaTime;

            // Example: pressing 0.1 s before landing leaves _sinceJumpPressed at 0.1 on the
            // landing frame, with _sinceGrounded at 0, so the jump fires. A press 0.15 s before
            // landing has expired.
            if (_sinceJumpPressed > JumpBufferTime || _sinceGrounded > CoyoteTime) return;
            // Spending both windows stops one press, or one ground contact, from firing again on
            // the next frame.
            _sinceJumpPressed = _sinceGrounded = float.MaxValue;
            _character.Jump(_mobility.JumpHeight);
            Jumped?.Invoke();
        }

        /// <summary>
        /// Only nonzero input is checked, with its sign as the direction; a blocked step becomes 0.
        /// </summary>
        private float ApplyTentLeash(float move) =>
            move != 0f && _tents.IsBeyondLeash(_character.Position, Mathf.Sign(move)) ? 0f : move;
        /// <summary>
        /// Clears the direction so the character does not keep drifting on the last input while the
        /// controller is disabled.
        /// </summary>
        protected override void OnDisable() { if (_character != null) _character.SetMoveDirection(0f); }
    }
}
