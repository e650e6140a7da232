/*
 * Each controller update, checks whether the hero may act on tents. If so, it forwards a
 * place-tent press to TentService together with the point at the bottom of the hero's collider,
 * which is the feet height.
 */
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Utilities.Controllers;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.Input.Contracts;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Tents
{
    public sealed class TentPlacementController : Controller
    {
        private readonly Character _character;
        private readonly Collider2D _bodyCollider;
        private readonly ICharacterInput _input;
        private readonly TentService _tents;
        private readonly DialogueState _dialogue;

        public TentPlacementController(Character character, ICharacterInput input, TentService tents,
            DialogueState dialogue = null)
        {
            _character = character;
            // The character must carry a Collider2D, because its bounds give the feet height used
            // below.
            _bodyCollider = character.GetComponent<Collider2D>();
            _input = input;
            _tents = tents;
            _dialogue = dialogue;
        }

        protected override void UpdateLogic(float deltaTime)
        {
            if (_character == null || _character.IsDestroyed)
                return;

            // Dialogue is optional; when it is supplied, an active dialogue blocks tent input.
            if (_dialogue != null && _dialogue.IsActive)
                return;
            if (_input.CurrentMode != CommonInputMode.Gameplay)
                return;

            // CanPlace is false whenever a tent already stands, so this gate also keeps this
            // controller away from the rest branch of Use while a tent is up.
            if (!_tents.CanPlace || _character.IsScripted || !_character.IsGrounded)
                return;

            var position = _character.Position;
            position.y = _bodyCollider.bounds.min.y;

            // The input is only queried after every gate above has passed.
            if (_input.TryConsumePlaceTent())
                _tents.Use(position);
        }
    }
}
