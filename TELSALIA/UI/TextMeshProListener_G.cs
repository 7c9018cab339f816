/*
 * Lets any code set the text, and optionally the color, of a TextMeshPro label by broadcasting
 * SetText_Evt with the label's TextID. Each listener caches the label on its own object in Awake
 * and ignores events for other IDs.
 */
using TELSALIA.Events;
using TELSALIA.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TELSALIA.UI
{
    public class SetText_Evt : EventInfo_G
    {
        public string TextID { get; private set; } = string.Empty;
        public string Text { get; private set; } = string.Empty;
        /// <summary>
        /// Null leaves the label's current color unchanged.
        /// </summary>
        public Color? Color { get; private set; }

        public SetText_Evt(string _textID, string _text, Color? _color = null) : base(null)
        {
            TextID = _textID;
            Text = _text;
            Color = _color;
        }
    }

    public class TextMeshProListener_G : MonoBehaviour
    {
        /// <summary>
        /// Subclasses may override it; it must equal the event's TextID for the label to change.
        /// </summary>
        public virtual string TextID { get; set; }
        private TextMeshProUGUI Text { get; set; }

        private void Awake()
        {
            Text = GetComponent<TextMeshProUGUI>();

            // Events
            EventSystem_G<SetText_Evt>.Instance.RegisterListener(SetText_Rcv);
        }

        private void OnDestroy()
        {
            EventSystem_G<SetText_Evt>.Instance.UnregisterListener(SetText_Rcv);
        }

        // Events

        private void SetText_Rcv(SetText_Evt _event)
        {
            if (TextID != _event.TextID)
            {
                return;
            }

            Text.text = _event.Text;

            if (_event.Color != null)
            {
                Text.color = _event.Color.Value;
            }
        }
    }
}
