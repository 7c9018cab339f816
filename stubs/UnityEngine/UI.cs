// Stand-in for the Unity engine: UI, EventSystems and TextMeshPro. Written from the game scripts' calls; not Unity's code.
// UI objects are not drawn: `Device.Pointer(kind, name)` sends pointer events to a named object, and
// text, slider and toggle values show in the dump.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>In Unity's namespace UnityEngine; shown and hidden with enabled.</summary>
    public class Canvas : Behaviour { }

    public static partial class Device
    {
        /// <summary>
        /// kind: enter|exit|down|up|click (left button) or rclick|mclick (right/middle click).
        /// The event goes to the handlers of the named active object, or of its nearest ancestor that
        /// has one (as Unity bubbles it); ignored with a warning when a Canvas above it is disabled.
        /// </summary>
        public static void Pointer(string _kind, string _objectName)
        {
            GameObject target = Engine.FindActive(_objectName);
            if (target == null)
            {
                Debug.LogError($"pointer {_kind}: no active object named '{_objectName}'");
                return;
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    Debug.LogWarning($"pointer {_kind}: '{_objectName}' is on a hidden canvas");
                    return;
                }
            }

            var data = new PointerEventData(EventSystem.current) { position = Position, clickCount = 1 };
            if (_kind == "rclick") { data.button = PointerEventData.InputButton.Right; data.pointerId = -2; }
            if (_kind == "mclick") { data.button = PointerEventData.InputButton.Middle; data.pointerId = -3; }
            switch (_kind)
            {
                case "enter": data.pointerEnter = target; Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data)); break;
                case "exit": data.pointerEnter = target; Send<IPointerExitHandler>(target, h => h.OnPointerExit(data)); break;
                case "down": data.pointerPress = data.rawPointerPress = target; Send<IPointerDownHandler>(target, h => h.OnPointerDown(data)); break;
                case "up": data.pointerPress = data.rawPointerPress = target; Send<IPointerUpHandler>(target, h => h.OnPointerUp(data)); break;
                case "click": case "rclick": case "mclick":
                    data.pointerPress = data.rawPointerPress = data.pointerClick = target;
                    Send<IPointerClickHandler>(target, h => h.OnPointerClick(data)); break;
                default: Debug.LogError($"pointer: unknown kind '{_kind}' (enter|exit|down|up|click|rclick|mclick)"); break;
            }
        }

        private static void Send<THandler>(GameObject _target, System.Action<THandler> _call) where THandler : class, IEventSystemHandler
        {
            for (Transform t = _target.transform; t != null; t = t.parent)
            {
                var handlers = new List<THandler>();
                foreach (var c in t.GetComponents<MonoBehaviour>())
                    if (c is THandler h && c.isActiveAndEnabled) handlers.Add(h);
                if (handlers.Count == 0) continue;
                // As Unity's event system does, a handler's exception is logged and the game goes on.
                foreach (var h in handlers) Debug.Guard(() => _call(h));
                return;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// The most recently enabled EventSystem becomes current here, and disabling it leaves none
        /// even if others are enabled; Unity keeps a list and makes the first remaining one
        /// current.
        /// </summary>
        private void OnEnable() { current = this; }
        private void OnDisable() { if (current == this) current = null; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped, where Unity stores it on the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; } = InputButton.Left;
        /// <summary>Mouse pointers: -1 left, -2 right, -3 middle.</summary>
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public int clickCount { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerClick { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic, IDumpable
    {
        [SerializeField] private string m_Text = string.Empty;
        public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
        public string DumpText() => m_Text;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>value is clamped to [minValue, maxValue] (rounded if wholeNumbers); a change calls onValueChanged.</summary>
    public class Slider : Selectable, IDumpable
    {
        public class SliderEvent : UnityEvent<float> { }
        [SerializeField] private float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] private bool m_WholeNumbers;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public virtual float value { get => m_Value; set => Set(value, true); }

        private void Set(float _input, bool _notify)
        {
            float v = Mathf.Clamp(_input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (_notify) onValueChanged.Invoke(v);
        }

        public string DumpText() => $"slider {m_Value:G4} [{m_MinValue:G4}..{m_MaxValue:G4}]";
    }

    /// <summary>A left click flips isOn; a change calls onValueChanged.</summary>
    public class Toggle : Selectable, IPointerClickHandler, IDumpable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] private bool m_IsOn = true;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get => m_IsOn; set => Set(value, true); }

        private void Set(bool _value, bool _notify)
        {
            if (m_IsOn == _value) return;
            m_IsOn = _value;
            if (_notify) onValueChanged.Invoke(_value);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && interactable) isOn = !isOn;
        }

        public string DumpText() => m_IsOn ? "toggle on" : "toggle off";
    }
}

namespace TMPro
{
    using UnityEngine;

    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic, IDumpable
    {
        [SerializeField] protected string m_text = string.Empty;
        public virtual string text { get => m_text; set => m_text = value ?? string.Empty; }
        public string DumpText() => m_text;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
