// Stand-in for Unity's Input System: one device state shared by every PlayerInput, fed by action name.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        static readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();
        static readonly List<(InputAction action, Vector2? value)> pending = new List<(InputAction, Vector2?)>();
        bool pressed;
        int pressedFrame = -1, releasedFrame = -1;
        Vector2 value;

        public static InputAction Get(string name) =>
            actions.TryGetValue(name, out var a) ? a : actions[name] = new InputAction();

        // The device: a button goes down or up, or a 2D control holds a value, from the next frame on.
        public static void Press(string name) => pending.Add((Get(name), new Vector2(1, 0)));
        public static void Release(string name) => pending.Add((Get(name), null));
        public static void Hold(string name, Vector2 value) => pending.Add((Get(name), value));

        internal static void Step()
        {
            foreach (var (action, v) in pending)
            {
                bool down = v.HasValue && v.Value != Vector2.zero;
                if (down && !action.pressed) action.pressedFrame = EngineLoop.frameCount;
                if (!down && action.pressed) action.releasedFrame = EngineLoop.frameCount;
                action.pressed = down;
                action.value = v ?? Vector2.zero;
            }
            pending.Clear();
        }

        public bool WasPressedThisFrame() => pressedFrame == EngineLoop.frameCount;
        public bool WasReleasedThisFrame() => releasedFrame == EngineLoop.frameCount;
        public bool IsPressed() => pressed;
        /// <summary>
        /// ReadValue&lt;float&gt; gives 0 even for a pressed button, since only Vector2 values are
        /// stored; Unity would return 1.
        /// </summary>
        public T ReadValue<T>() where T : struct => value is T t ? t : default;
    }

    public class InputActionAsset
    {
        public InputAction this[string actionNameOrId] => InputAction.Get(actionNameOrId);
    }

    public class PlayerInput : Behaviour
    {
        public InputActionAsset actions { get; } = new InputActionAsset();
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : Behaviour { }
}
