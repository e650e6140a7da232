/*
 * Defines the character controls read each frame: a float move axis and flags for tent, jump,
 * device and bag actions. Interact and tent placing can also be read through TryConsume calls
 * instead of properties.
 */
using _Project.Develop.Runtime.Utilities.Input.Common;

namespace _Project.Develop.Runtime.Utilities.Input.Contracts
{
    public interface ICharacterInput
    {
        CommonInputMode CurrentMode { get; }
        float Move { get; }
        bool PlaceTentPressed { get; }
        bool PackTentPressed { get; }
        bool JumpPressed { get; }
        bool DeviceHeld { get; }
        bool BagPressed { get; }
        bool BagAimHeld { get; }
        bool BagThrowPressed { get; }

        bool TryConsumeInteract();
        bool TryConsumePlaceTent();
    }
}
