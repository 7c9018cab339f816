/*
 * Wraps a UI Slider with a text readout and an enable toggle. Other code can set its value by
 * broadcasting an event whose ID matches. Value changes reported by the slider refresh the text
 * and broadcast OnSliderValueChanged_Evt carrying this wrapper.
 */
using TELSALIA.Events;
using TELSALIA.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TELSALIA.UI
{
    public class Slider_G : MonoBehaviour
    {
        [SerializeField] private Slider m_slider;
        [SerializeField] private Text m_valueText;

        [Space]
        [SerializeField] private Toggle m_activeToggle;

        /// <summary>
        /// Must equal the event's ID for SetSliderValue_Evt to change this slider.
        /// </summary>
        public string ID = string.Empty;

        private void Awake()
        {
            // Events
            EventSystem_G<SetSliderValue_Evt>.Instance.RegisterListener(SetSliderValue_Rcv);
        }

        private void OnDestroy()
        {
            EventSystem_G<SetSliderValue_Evt>.Instance.UnregisterListener(SetSliderValue_Rcv);
        }

        /// <summary>
        /// The change listener is added in Start, after Awake, so value changes made before then
        /// neither refresh through it nor broadcast.
        /// </summary>
        private void Start()
        {
            // Register Events
            m_slider.onValueChanged.AddListener(ValueListener);
        }

        // Events

        private void SetSliderValue_Rcv(SetSliderValue_Evt _event)
        {
            if (ID != _event.ID)
            {
                return;
            }

            Value = _event.Value;
        }

        // Public Methods

        public float Value
        {
            get { return m_slider.value; }
            set
            {
                m_slider.value = value;
                // The text is refreshed here as well, because the slider notifies listeners only
                // when the value actually changes.
                UpdateTextValue();
            }
        }

        public float MinValue
        {
            get { return m_slider.minValue; }
            set { m_slider.minValue = value; }
        }

        public float MaxValue
        {
            get { return m_slider.maxValue; }
            set { m_slider.maxValue = value; }
        }

        // Private Methods

        private void ValueListener(float _value)
        {
            UpdateTextValue();

            EventSystem_G.FireEvent(new OnSliderValueChanged_Evt(this));
        }

        public bool IsActive()
        {
            return m_activeToggle.isOn;
        }

        private void UpdateTextValue()
        {
            // G2 keeps two significant digits, so 0.456 shows as 0.46 and 123 as 1.2E+02.
            m_valueText.text = m_slider.value.ToString("G2");
        }
    }
}
