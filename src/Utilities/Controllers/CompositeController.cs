/*
 * Lets an owner drive several controllers with one Enable, Update and Disable call. The group is
 * itself a Controller, so the base class's state checks guard the group as a whole.
 */
namespace _Project.Develop.Runtime.Utilities.Controllers
{
    /// <summary>
    /// Enables, updates and disables its controllers together, in the order they were given.
    /// </summary>
    public class CompositeController : Controller
    {
        private readonly Controller[] _controllers;

        public CompositeController(params Controller[] controllers)
        {
            // The array is stored as passed. With no arguments it is empty, and every call then
            // does nothing.
            _controllers = controllers;
        }

        protected override void OnEnable()
        {
            foreach (Controller controller in _controllers)
                controller.Enable();
        }

        protected override void UpdateLogic(float deltaTime)
        {
            foreach (Controller controller in _controllers)
                controller.Update(deltaTime);
        }

        protected override void OnDisable()
        {
            foreach (Controller controller in _controllers)
                controller.Disable();
        }
    }
}
