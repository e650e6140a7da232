namespace _Project.Develop.Runtime.Utilities.Controllers
{
    /// <summary>
    /// Logic driven by its owner's Update calls. Update does nothing while the controller is
    /// disabled, and Enable and Disable do nothing when the state already matches.
    /// </summary>
    public abstract class Controller
    {
        public bool IsEnabled { get; private set; }

        public void Enable()
        {
            if (IsEnabled)
                return;

            IsEnabled = true;
            OnEnable();
        }

        public void Disable()
        {
            if (!IsEnabled)
                return;

            IsEnabled = false;
            OnDisable();
        }

        public void Update(float deltaTime)
        {
            if (IsEnabled)
                UpdateLogic(deltaTime);
        }

        protected abstract void UpdateLogic(float deltaTime);

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
