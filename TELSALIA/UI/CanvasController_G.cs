/*
 * Base for canvas controllers that show, hide, activate or deactivate a canvas in response to
 * broadcast events addressed by a canvas name that subclasses supply. Awake caches the Canvas,
 * subscribes four listeners, then fires a show or hide event for itself according to the Inspector
 * setting; OnDestroy removes the same listeners. Showing and hiding toggle only the Canvas
 * component, while activating and deactivating switch the m_root object. A canvas named TEMPLATE
 * deactivates itself and never subscribes.
 */
using TELSALIA.Events;
using TELSALIA.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace TELSALIA.UI
{
    public abstract class CanvasController_G : MonoBehaviour
    {
        // Canvas Settings

        public const CanvasScaler.ScaleMode SCALE_MODE = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        /// <summary>
        /// Reference settings for a CanvasScaler that scales with screen size: 1920x1080, matched
        /// halfway between width and height.
        /// </summary>
        public const int REFERENCE_RESOLUTION_X = 1920;
        public const int REFERENCE_RESOLUTION_Y = 1080;
        public const CanvasScaler.ScreenMatchMode SCREEN_MATCH_MODE = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        public const float MATCH_WIDTH_OR_HEIGHT = 0.5f;
        public const float REFERENCE_PIXEL_PER_UNIT = 100;

        //Private

        [SerializeField] private bool m_checkCanvasScaler = true;
        [SerializeField] protected bool m_debug;
        /// <summary>
        /// Switched on and off by the activate and deactivate events; it must be assigned, because
        /// those handlers use it without a null check.
        /// </summary>
        [SerializeField] private GameObject m_root;

        private Canvas m_canvas;

        /// <summary>
        /// Chooses which event Awake fires for this canvas; any value other than HIDE or SHOW fires
        /// nothing.
        /// </summary>
        [SerializeField] private CanvasActionAtBeginning actionAtBeginning;

        // Abstract

        public abstract string CanvasName { get; }

        // Protected

        protected bool IsShown
        {
            // Reflects the Canvas component's enabled flag, not whether the object is active, and
            // needs Awake to have cached the Canvas.
            get { return m_canvas.enabled; }
        }

        protected virtual void Awake()
        {
            m_canvas = GetComponent<Canvas>();

            if (m_checkCanvasScaler == true)
            {
                CheckCanvasScaler();
            }

            // The template returns before subscribing, and OnDestroy checks the same name so it
            // does not unsubscribe what was never added.
            if (CanvasName == "TEMPLATE")
            {
                gameObject.SetActive(false);
                return;
            }

            // Register Events
            Debug.Log($"Register canvas > {CanvasName}");
            // Listeners are added before the initial event is fired below, so this canvas is
            // already subscribed to its own show or hide event.
            EventSystem_G<ActivateCanvas_Evt>.Instance.RegisterListener(ActivateCanvas_Rcv);
            EventSystem_G<DeactivateCanvas_Evt>.Instance.RegisterListener(DeactivateCanvas_Rcv);

            EventSystem_G<ShowCanvas_Evt>.Instance.RegisterListener(ShowCanvas_Rcv);
            EventSystem_G<HideCanvas_Evt>.Instance.RegisterListener(HideCanvas_Rcv);

            // Action
            switch (actionAtBeginning)
            {
                case CanvasActionAtBeginning.HIDE:
                    EventSystem_G.FireEvent(new HideCanvas_Evt(CanvasName));
                    break;
                case CanvasActionAtBeginning.SHOW:
                    EventSystem_G.FireEvent(new ShowCanvas_Evt(CanvasName));
                    break;
            }
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
            if (CanvasName == "TEMPLATE")
            {
                return;
            }

            // Unregister Events
            Debug.Log($"Unregister canvas > {CanvasName}");
            EventSystem_G<ActivateCanvas_Evt>.Instance.UnregisterListener(ActivateCanvas_Rcv);
            EventSystem_G<DeactivateCanvas_Evt>.Instance.UnregisterListener(DeactivateCanvas_Rcv);

            EventSystem_G<ShowCanvas_Evt>.Instance.UnregisterListener(ShowCanvas_Rcv);
            EventSystem_G<HideCanvas_Evt>.Instance.UnregisterListener(HideCanvas_Rcv);
        }

        private void CheckCanvasScaler()
        {
            CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
        }

        // Events

        private void ActivateCanvas_Rcv(ActivateCanvas_Evt _event)
        {
            // Every canvas receives every event, so each handler ignores events addressed to
            // another canvas name.
            if (_event.CanvasName != CanvasName)
            {
                return;
            }

            m_root.SetActive(true);
        }

        private void DeactivateCanvas_Rcv(DeactivateCanvas_Evt _event)
        {
            if (_event.CanvasName != CanvasName)
            {
                return;
            }

            m_root.SetActive(false);
        }

        private void ShowCanvas_Rcv(ShowCanvas_Evt _event)
        {
            if (_event.CanvasName != CanvasName)
            {
                return;
            }

            if (m_debug == true)
            {
                Debug.Log($"Show canvas > {_event.CanvasName}");
            }

            // Only the Canvas component is enabled; m_root and the object's active state are left
            // as they are.
            m_canvas.enabled = true;
        }

        private void HideCanvas_Rcv(HideCanvas_Evt _event)
        {
            if (_event.CanvasName != CanvasName)
            {
                return;
            }

            if (m_debug == true)
            {
                Debug.Log($"Hide canvas > {_event.CanvasName}");
            }

            m_canvas.enabled = false;
        }
    }
}
