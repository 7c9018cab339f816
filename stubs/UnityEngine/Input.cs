// Stand-in for the Unity engine: input. Written from the game scripts' calls; not Unity's code.
// One device (keys, mouse, wheel) is set by the Player's lines through `Device`; the legacy `Input`
// and the Input System actions read it. Key binding paths: "<Keyboard>/escape", "<Keyboard>/x",
// "<Keyboard>/1", "<Keyboard>/upArrow", "<Mouse>/leftButton", "<Mouse>/scroll/y" ...
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's legacy Input class and a small part of the Input System, all on one shared
    /// device. Device's calls fill sets of held, just-pressed and just-released keys and add up
    /// mouse delta, cursor position and wheel. The engine evaluates every enabled action before
    /// each frame, then clears the per-frame sets and sums at the end of the frame. Both Input and
    /// InputAction read that same state.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        CapsLock = 301, RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
    }

    /// <summary>Stand-in only: the one input device, set by the Player's lines and by tests.</summary>
    public static partial class Device
    {
        internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>(), Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();
        internal static Vector2 Position, Delta;
        internal static float Wheel;

        /// <summary>Press or release a key; GetKeyDown/Up are true during the next frame.</summary>
        public static void Key(KeyCode _key, bool _down)
        {
            if (_down) { if (Held.Add(_key)) Down.Add(_key); }
            else if (Held.Remove(_key)) Up.Add(_key);
        }

        /// <summary>Puts the cursor at a screen position (no delta).</summary>
        public static void MousePosition(Vector2 _position) { Position = _position; }

        /// <summary>Adds to this frame's mouse delta ("Mouse X/Y"); moves the cursor unless it is locked.</summary>
        public static void MouseMove(Vector2 _delta)
        {
            Delta += _delta;
            if (Cursor.lockState != CursorLockMode.Locked) Position += _delta;
        }

        /// <summary>Mouse button n (0 left, 1 right, 2 middle), the same as key Mouse0 + n.</summary>
        public static void MouseButton(int _button, bool _down) { Key(KeyCode.Mouse0 + _button, _down); }

        /// <summary>Adds to this frame's wheel ("Mouse ScrollWheel", mouseScrollDelta.y).</summary>
        public static void Scroll(float _value) { Wheel += _value; }

        /// <summary>Releases everything, centres nothing, and disables every Input System action (for Engine.Reset).</summary>
        public static void Clear()
        {
            Held.Clear(); Down.Clear(); Up.Clear();
            Position = Delta = Vector2.zero; Wheel = 0;
            foreach (var action in InputAction.Enabled.ToArray()) action.Release();
            InputAction.Enabled.Clear();
        }

        internal static bool Pressed(KeyCode _key) => Held.Contains(_key) || Down.Contains(_key);

#pragma warning disable CA2255 // hooks the device into the engine's frame when the stand-in loads
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.BeforeFrame += InputAction.EvaluateAll;
            Engine.EndOfFrame += () => { Down.Clear(); Up.Clear(); Delta = Vector2.zero; Wheel = 0; };
        }
#pragma warning restore CA2255
    }

    public static class Input
    {
        public static bool GetKey(KeyCode _key) => Device.Held.Contains(_key);
        public static bool GetKeyDown(KeyCode _key) => Device.Down.Contains(_key);
        public static bool GetKeyUp(KeyCode _key) => Device.Up.Contains(_key);
        public static bool GetMouseButton(int _button) => GetKey(KeyCode.Mouse0 + _button);
        public static bool GetMouseButtonDown(int _button) => GetKeyDown(KeyCode.Mouse0 + _button);
        public static bool GetMouseButtonUp(int _button) => GetKeyUp(KeyCode.Mouse0 + _button);
        public static bool anyKey => Device.Held.Count > 0;
        public static Vector3 mousePosition => new Vector3(Device.Position.x, Device.Position.y, 0f);

        /// <summary>The default Input Manager axes; other names throw as in Unity. Mouse axes are the raw delta.</summary>
        public static float GetAxis(string _axisName)
        {
            switch (_axisName)
            {
                case "Mouse X": return Device.Delta.x;
                case "Mouse Y": return Device.Delta.y;
                case "Mouse ScrollWheel": return Device.Wheel;
                // Keyboard axes here jump straight to -1, 0 or 1, and opposite keys cancel each
                // other, as in Unity's GetAxisRaw; Unity's GetAxis smooths Horizontal and Vertical
                // over time.
                case "Horizontal": return Keys(KeyCode.RightArrow, KeyCode.D) - Keys(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Keys(KeyCode.UpArrow, KeyCode.W) - Keys(KeyCode.DownArrow, KeyCode.S);
                default: throw new ArgumentException($"Input Axis {_axisName} is not setup.");
            }
        }

        public static bool GetButton(string _buttonName) => Button(_buttonName, GetKey);
        public static bool GetButtonDown(string _buttonName) => Button(_buttonName, GetKeyDown);
        public static bool GetButtonUp(string _buttonName) => Button(_buttonName, GetKeyUp);

        private static float Keys(KeyCode _a, KeyCode _b) => GetKey(_a) || GetKey(_b) ? 1f : 0f;

        private static bool Button(string _name, Func<KeyCode, bool> _test)
        {
            switch (_name)
            {
                case "Fire1": return _test(KeyCode.LeftControl) || _test(KeyCode.Mouse0);
                case "Fire2": return _test(KeyCode.LeftAlt) || _test(KeyCode.Mouse1);
                case "Fire3": return _test(KeyCode.LeftShift) || _test(KeyCode.Mouse2);
                case "Jump": return _test(KeyCode.Space);
                case "Submit": return _test(KeyCode.Return) || _test(KeyCode.KeypadEnter);
                case "Cancel": return _test(KeyCode.Escape);
                default: throw new ArgumentException($"Input Button {_name} is not setup.");
            }
        }
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    /// <summary>
    /// Evaluated at the start of each frame while enabled. Button: press -> started then performed,
    /// release -> canceled (a button held when enabled waits for its release). Value/PassThrough:
    /// non-zero -> started + performed, each change -> performed, back to zero -> canceled.
    /// </summary>
    public class InputAction
    {
        internal static readonly List<InputAction> Enabled = new List<InputAction>();
        private readonly List<Func<object>> m_bindings = new List<Func<object>>();
        private bool m_active, m_waitRelease;
        private object m_value;

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) AddBinding(binding);
        }

        /// <summary>Returns the action itself (stand-in; Unity returns a binding syntax).</summary>
        public InputAction AddBinding(string path)
        {
            Func<float> read = Control(path);
            m_bindings.Add(() => read());
            return this;
        }

        /// <summary>"1DAxis"/"Axis" (parts Negative, Positive) or "2DVector"/"Dpad" (Up, Down, Left, Right).</summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            var parts = new Dictionary<string, Func<float>>(StringComparer.OrdinalIgnoreCase);
            float Part(string _part) => parts.TryGetValue(_part, out var f) ? f() : 0f;
            switch (composite.Split('(')[0])
            {
                case "1DAxis": case "Axis":
                    m_bindings.Add(() => Part("Positive") - Part("Negative")); break;
                case "2DVector": case "Dpad":
                    // Two diagonal keys give (1, 1) here, and any mode in parentheses is ignored;
                    // Unity's 2DVector normalizes digital input by default, giving about (0.71,
                    // 0.71).
                    m_bindings.Add(() => new Vector2(Part("Right") - Part("Left"), Part("Up") - Part("Down"))); break;
                default: throw new NotSupportedException($"composite {composite}");
            }
            return new CompositeSyntax(parts);
        }

        public readonly struct CompositeSyntax
        {
            private readonly Dictionary<string, Func<float>> m_parts;
            internal CompositeSyntax(Dictionary<string, Func<float>> _parts) { m_parts = _parts; }
            public CompositeSyntax With(string name, string binding)
            {
                Func<float> read = Control(binding), before = m_parts.TryGetValue(name, out var b) ? b : null;
                m_parts[name] = before == null ? read : () => Math.Max(before(), read());
                return this;
            }
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            phase = InputActionPhase.Waiting;
            m_active = false;
            m_waitRelease = type == InputActionType.Button && Magnitude(Read()) >= 0.5f;
            Enabled.Add(this);
        }

        public void Disable()
        {
            if (!enabled) return;
            if (m_active) { m_value = null; Fire(InputActionPhase.Canceled, canceled); }
            Release();
            Enabled.Remove(this);
        }

        internal void Release() { enabled = false; m_active = false; m_value = null; phase = InputActionPhase.Disabled; }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            object v = m_value;
            if (v == null) return default;
            if (v is TValue t) return t;
            // Mismatched types are converted here: a float read as Vector2 becomes (0, f), and a
            // Vector2 read as float becomes its length. Unity throws InvalidOperationException
            // instead.
            float f = v is Vector2 v2 ? v2.magnitude : (float)v;
            if (typeof(TValue) == typeof(bool)) return (TValue)(object)(f >= 0.5f);
            if (typeof(TValue) == typeof(Vector2)) return (TValue)(object)new Vector2(0f, f);
            return (TValue)Convert.ChangeType(f, typeof(TValue));
        }

        public bool triggered { get; private set; }

        internal static void EvaluateAll()
        {
            foreach (var action in Enabled.ToArray()) if (action.enabled) action.Evaluate();
        }

        private void Evaluate()
        {
            object value = Read();
            float magnitude = Magnitude(value);
            triggered = false;
            if (type == InputActionType.Button)
            {
                bool pressed = magnitude >= 0.5f;
                if (m_waitRelease) { m_waitRelease = pressed; return; }
                if (pressed && !m_active)
                {
                    m_active = true; m_value = value; triggered = true;
                    Fire(InputActionPhase.Started, started);
                    if (enabled) Fire(InputActionPhase.Performed, performed);
                }
                else if (!pressed && m_active) { m_active = false; m_value = null; Fire(InputActionPhase.Canceled, canceled); }
                return;
            }
            if (magnitude != 0f)
            {
                bool changed = !m_active || !value.Equals(m_value);
                m_value = value;
                if (!m_active) { m_active = true; Fire(InputActionPhase.Started, started); }
                if (changed && enabled) { triggered = true; Fire(InputActionPhase.Performed, performed); }
            }
            else if (m_active) { m_active = false; m_value = null; Fire(InputActionPhase.Canceled, canceled); }
        }

        private void Fire(InputActionPhase _phase, Action<CallbackContext> _callback)
        {
            phase = _phase;
            _callback?.Invoke(new CallbackContext(this, _phase));
            if (enabled) phase = _phase == InputActionPhase.Canceled ? InputActionPhase.Waiting : phase;
        }

        private object Read()
        {
            object best = 0f;
            foreach (var binding in m_bindings)
            {
                object v = binding();
                if (Magnitude(v) > Magnitude(best)) best = v;
            }
            return best;
        }

        private static float Magnitude(object _value) => _value is Vector2 v ? v.magnitude : Math.Abs((float)_value);

        private static readonly Dictionary<string, KeyCode> s_names = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
        {
            { "enter", KeyCode.Return }, { "numpadEnter", KeyCode.KeypadEnter }, { "leftCtrl", KeyCode.LeftControl },
            { "rightCtrl", KeyCode.RightControl }, { "backquote", KeyCode.BackQuote }, { "leftButton", KeyCode.Mouse0 },
            { "rightButton", KeyCode.Mouse1 }, { "middleButton", KeyCode.Mouse2 }, { "leftMeta", KeyCode.LeftCommand },
            { "rightMeta", KeyCode.RightCommand },
        };

        /// <summary>A binding path read as a float: a key or mouse button (0/1) or the wheel.</summary>
        internal static Func<float> Control(string _path)
        {
            // Only the text after the first slash is used, so the device in angle brackets is
            // ignored: "<Gamepad>/a" reads keyboard key A here, unlike Unity.
            string control = _path.Substring(_path.IndexOf('/') + 1);
            if (control.StartsWith("scroll", StringComparison.OrdinalIgnoreCase))
                return () => Device.Wheel;
            KeyCode key;
            if (control.Length == 1 && char.IsDigit(control[0])) key = KeyCode.Alpha0 + (control[0] - '0');
            else if (control.StartsWith("numpad", StringComparison.OrdinalIgnoreCase) && control.Length == 7 && char.IsDigit(control[6])) key = KeyCode.Keypad0 + (control[6] - '0');
            else if (!s_names.TryGetValue(control, out key) && (char.IsDigit(control[0]) || !Enum.TryParse(control, true, out key)))
                throw new NotSupportedException($"binding path {_path}");
            return () => Device.Pressed(key) ? 1f : 0f;
        }

        public readonly struct CallbackContext
        {
            public InputAction action { get; }
            public InputActionPhase phase { get; }
            internal CallbackContext(InputAction _action, InputActionPhase _phase) { action = _action; phase = _phase; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
        }
    }

    public class InputActionMap : IDisposable
    {
        private readonly List<InputAction> m_actions = new List<InputAction>();
        public string name { get; }
        public bool enabled { get; private set; }

        public InputActionMap(string name = null) { this.name = name; }

        /// <summary>As Unity's setup extension: a new action in this map, with an optional first binding.</summary>
        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            var action = new InputAction(name, type, binding) { actionMap = this };
            m_actions.Add(action);
            if (enabled) action.Enable();
            return action;
        }

        public void Enable() { enabled = true; foreach (var a in m_actions) a.Enable(); }
        public void Disable() { enabled = false; foreach (var a in m_actions) a.Disable(); }
        public void Dispose() => Disable();
    }
}
