using System;
using System.Collections.Generic;

namespace _Project.Develop.Runtime.Utilities.Controllers
{
    /// <summary>
    /// Updates the added controllers each frame in the order they were added. A controller is
    /// dropped, without being disabled, on the first update where its removal condition is true.
    /// </summary>
    public class ControllersUpdateService : IDisposable
    {
        private readonly List<(Controller Controller, Func<bool> IsRemoved)> _controllers = new List<(Controller Controller, Func<bool> IsRemoved)>();

        public void Add(Controller controller, Func<bool> removeCondition)
        {
            _controllers.Add((controller, removeCondition));
        }

        public void Update(float deltaTime)
        {
            for (int i = 0; i < _controllers.Count; i++)
            {
                if (_controllers[i].IsRemoved())
                {
                    _controllers.RemoveAt(i);
                    i--;
                    continue;
                }

                _controllers[i].Controller.Update(deltaTime);
            }
        }

        /// <summary>
        /// Disables every controller still added and forgets them.
        /// </summary>
        public void Dispose()
        {
            foreach ((Controller controller, Func<bool> _) in _controllers)
                controller.Disable();

            _controllers.Clear();
        }
    }
}
