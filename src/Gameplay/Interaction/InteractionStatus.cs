/*
 * Lists the outcomes of an interaction, from no result through success to rejection, cancellation
 * and failure.
 */
namespace _Project.Develop.Runtime.Gameplay.Interaction
{
    public enum InteractionStatus
    {
        None,
        Success,
        Unavailable,
        Rejected,
        Cancelled,
        Failed
    }
}
