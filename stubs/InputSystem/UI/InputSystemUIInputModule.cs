// Stand-in for Unity's Input System package (UnityEngine.InputSystem.UI): the UI input module's navigation, submit and cancel.
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// Each frame its event system runs it, it reads the move, submit and cancel actions and sends the selected
    /// object a move (on a new direction, then again after 0.5 s and every 0.1 s while held), a cancel or a
    /// submit. With no actions assigned it uses the UI defaults that Unity gives a new module: arrows, WASD,
    /// the gamepad's stick and d-pad to move, Enter and the south button to submit, Escape and the east button to
    /// cancel. Pointer input comes from the host's clicks (EventSystem.StandInClick), so point and the click
    /// actions are kept, not read.
    /// </summary>
    public class InputSystemUIInputModule : BaseInputModule
    {
        private const float MoveDeadzone = 0.6f;
        private const float MoveRepeatDelay = 0.5f;
        private const float MoveRepeatRate = 0.1f;

        private static InputAction s_DefaultMove;
        private static InputAction s_DefaultSubmit;
        private static InputAction s_DefaultCancel;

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
            bool defaults = actionsAsset == null && move == null && submit == null && cancel == null;
            if (defaults)
                EnsureDefaultActions();
            InputAction moveAction = defaults ? s_DefaultMove : move != null ? move.action : null;
            InputAction submitAction = defaults ? s_DefaultSubmit : submit != null ? submit.action : null;
            InputAction cancelAction = defaults ? s_DefaultCancel : cancel != null ? cancel.action : null;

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
            var axis = new AxisEventData(system) { moveVector = vector, moveDir = direction };
            ExecuteEvents.Execute(system.currentSelectedGameObject, axis, ExecuteEvents.moveHandler);
        }

        private static void EnsureDefaultActions()
        {
            if (s_DefaultMove != null)
                return;
            UIStandIn.EnsureHooked();
            s_DefaultMove = new InputAction("Navigate", InputActionType.Value);
            s_DefaultMove.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow")
                .With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            s_DefaultMove.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            s_DefaultMove.AddBinding("<Gamepad>/leftStick");
            s_DefaultMove.AddBinding("<Gamepad>/dpad");
            s_DefaultSubmit = new InputAction("Submit", InputActionType.Button, "<Keyboard>/enter");
            s_DefaultSubmit.AddBinding("<Keyboard>/numpadEnter");
            s_DefaultSubmit.AddBinding("<Gamepad>/buttonSouth");
            s_DefaultCancel = new InputAction("Cancel", InputActionType.Button, "<Keyboard>/escape");
            s_DefaultCancel.AddBinding("<Gamepad>/buttonEast");
            s_DefaultMove.Enable();
            s_DefaultSubmit.Enable();
            s_DefaultCancel.Enable();
        }

        internal static void StandInReset()
        {
            s_DefaultMove = null;
            s_DefaultSubmit = null;
            s_DefaultCancel = null;
        }
    }
}
