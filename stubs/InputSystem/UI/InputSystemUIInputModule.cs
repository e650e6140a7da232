// Stand-in for Unity's Input System package (UnityEngine.InputSystem.UI): the UI input module's navigation, submit and cancel.
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// Each frame its event system runs it, it reads the move, submit and cancel actions and sends the selected
    /// object a move (on a new direction, then again after 0.5 s and every 0.1 s while held), a cancel or a
    /// submit. Pointer input comes from the host's clicks (EventSystem.StandInClick), so point and the click
    /// actions are kept, not read.
    /// </summary>
    public class InputSystemUIInputModule : BaseInputModule
    {
        private const float MoveDeadzone = 0.6f;
        private const float MoveRepeatDelay = 0.5f;
        private const float MoveRepeatRate = 0.1f;

        private MoveDirection m_LastMoveDirection = MoveDirection.None;
        private float m_NextMoveTime;

        public InputActionAsset actionsAsset { get; set; }
        public InputActionReference point { get; set; }
        public InputActionReference leftClick { get; set; }
        public InputActionReference rightClick { get; set; }
        public InputActionReference middleClick { get; set; }
        public InputActionReference scrollWheel { get; set; }
        public InputActionReference move { get; set; }
        public InputActionReference submit { get; set; }
        public InputActionReference cancel { get; set; }
        public InputActionReference trackedDevicePosition { get; set; }
        public InputActionReference trackedDeviceOrientation { get; set; }

        public override void Process()
        {
            InputAction moveAction = move != null ? move.action : null;
            InputAction submitAction = submit != null ? submit.action : null;
            InputAction cancelAction = cancel != null ? cancel.action : null;

            EventSystem system = eventSystem;
            ProcessMove(system, moveAction != null ? moveAction.ReadValue<Vector2>() : Vector2.zero);

            GameObject selected = system.currentSelectedGameObject;
            if (selected == null)
                return;
            if (cancelAction != null && cancelAction.WasPressedThisFrame())
                ExecuteEvents.Execute(selected, new BaseEventData(system), ExecuteEvents.cancelHandler);
            else if (submitAction != null && submitAction.WasPressedThisFrame())
                ExecuteEvents.Execute(selected, new BaseEventData(system), ExecuteEvents.submitHandler);
        }

        private void OnDisable()
        {
            m_LastMoveDirection = MoveDirection.None;
        }

        private void ProcessMove(EventSystem system, Vector2 vector)
        {
            MoveDirection direction = MoveDirection.None;
            if (vector.sqrMagnitude >= MoveDeadzone * MoveDeadzone)
            {
                if (Mathf.Abs(vector.x) > Mathf.Abs(vector.y))
                    direction = vector.x > 0f ? MoveDirection.Right : MoveDirection.Left;
                else
                    direction = vector.y > 0f ? MoveDirection.Up : MoveDirection.Down;
            }

            float now = Time.unscaledTime;
            if (direction == MoveDirection.None || (direction == m_LastMoveDirection && now < m_NextMoveTime))
            {
                m_LastMoveDirection = direction;
                return;
            }
            m_NextMoveTime = now + (direction == m_LastMoveDirection ? MoveRepeatRate : MoveRepeatDelay);
            m_LastMoveDirection = direction;
            var axis = new AxisEventData(system) { moveDir = direction };
            ExecuteEvents.Execute(system.currentSelectedGameObject, axis, ExecuteEvents.moveHandler);
        }
    }
}
