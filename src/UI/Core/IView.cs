/*
 * Defines the base view interface, whose one constant is taken from ViewIDs.
 */
namespace _Project.Develop.Runtime.UI.Core
{
    public interface IView
    {
        public const string TestPopup = ViewIDs.TestPopup;
    }
}
