namespace _Project.Develop.Runtime.UI.Core.Popup.TestPopup
{
    /// <summary>
    /// A popup with nothing of its own, for trying the popup flow.
    /// </summary>
    public class TestPopupView : PopupViewBase
    {
    }
}
