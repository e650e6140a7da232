/*
 * Holds the bound hero character and its CharacterView, searched for among children including
 * inactive ones; both are null until Bind is called.
 */
using _Project.Develop.Runtime.Gameplay.Characters.Core;

namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class HeroContext
    {
        public Character Character { get; private set; }
        public CharacterView View { get; private set; }

        public void Bind(Character character)
        {
            Character = character;
            View = character.GetComponentInChildren<CharacterView>(true);
        }
    }
}
