/*
 * Base for interactive UI elements whose pointer click, down, enter, exit and up handlers are
 * virtual. On their own, the handlers only log the event with the object's name when m_debug is
 * set. Subclasses override a handler and call the base to keep that log.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TELSALIA.UI
{
    public abstract class AbstractInteractibleUI_G : MonoBehaviour, IInteractibleUI_G
    {
        /// <summary>
        /// Set in the Inspector; it turns on the pointer-event logging in every handler below.
        /// </summary>
        [SerializeField] protected bool m_debug;

        // Events

        public virtual void OnPointerClick(PointerEventData _eventData)
        {
            if (m_debug == true)
            {
                Debug.Log($"Pointer click: {name}");
            }
        }

        public virtual void OnPointerDown(PointerEventData _eventData)
        {
            if (m_debug == true)
            {
                Debug.Log($"Pointer down: {name}");
            }
        }

        public virtual void OnPointerEnter(PointerEventData _eventData)
        {
            if (m_debug == true)
            {
                Debug.Log($"Pointer enter: {name}");
            }
        }

        public virtual void OnPointerExit(PointerEventData _eventData)
        {
            if (m_debug == true)
            {
                Debug.Log($"Pointer exit: {name}");
            }
        }

        public virtual void OnPointerUp(PointerEventData _eventData)
        {
            if (m_debug == true)
            {
                Debug.Log($"Pointer up: {name}");
            }
        }
    }
}
