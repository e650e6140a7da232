/*
 * Lists the popup animation choices: none, expand or fade.
 */
namespace _Project.Develop.Runtime.UI.Core.Popup
{
    public enum PopupAnimationTypes
    {
        None,
        Expand,
        Fade
    }
}
