/*
 * Turns Unity's mouse messages for this object's collider into separate left and right down, up
 * and click hooks that subclasses override. Enter, exit, drag and Unity's own down and up messages
 * only log when m_debug is set. OnMouseOver runs each frame while the cursor is over the collider
 * and polls Input_G for both buttons. A press stores Time.time. A release that comes soon enough
 * after the press counts as a click.
 */
using TELSALIA.Events;
using TELSALIA.Input;
using UnityEngine;

namespace TELSALIA
{
    public abstract class AbstractInteractibleMouse_G : MonoBehaviour, IInteractibleMouse_G
    {
        [SerializeField]
        protected bool m_debug;

        /// <summary>
        /// Longest press-to-release time, in seconds, that still counts as a click.
        /// </summary>
        [Header("Interactible with mouse")]
        [SerializeField]
        private float m_clickSpeed = 0.2f;

        /// <summary>
        /// Negative infinity means no press is recorded, so a release with no press makes Time.time
        /// minus it positive infinity and gives no click.
        /// </summary>
        private float StartTimeLeft { get; set; } = float.NegativeInfinity;
        private float StartTimeRight { get; set; } = float.NegativeInfinity;

        public virtual void OnMouseEnter()
        {
            if (m_debug)
            {
                Debug.Log("Mouse enter: " + name);
            }
        }

        public virtual void OnMouseExit()
        {
            if (m_debug)
            {
                Debug.Log("Mouse exit: " + name);
            }
        }

        public virtual void OnMouseOver()
        {
            // Left
            if (Input_G.HasLeftMouseButtonDown())
            {
                StartTimeLeft = Time.time;
                OnLeftMouseDown();
            }
            if (Input_G.HasLeftMouseButtonUp())
            {
                // With m_clickSpeed 0.2, a press at 1.00 and a release at 1.15 gives 0.15, so a
                // click fires. A release at 1.30 gives 0.30, so only up fires. The click hook
                // always runs before the up hook.
                if (Time.time - StartTimeLeft <= m_clickSpeed)
                {
                    OnLeftMouseClick();
                }
                OnLeftMouseUp();
                // Clears the press so a later release without a new press over this object gives
                // no click.
                StartTimeLeft = Mathf.NegativeInfinity;
            }

            // Right
            if (Input_G.HasRightMouseButtonDown())
            {
                StartTimeRight = Time.time;
                OnRightMouseDown();
            }
            if (Input_G.HasRightMouseButtonUp())
            {
                if (Time.time - StartTimeRight <= m_clickSpeed)
                {
                    OnRightMouseClick();
                }
                OnRightMouseUp();
                StartTimeRight = Mathf.NegativeInfinity;
            }
        }

        public virtual void OnMouseDrag()
        {
            if (m_debug)
            {
                Debug.Log("Mouse drag: " + name);
            }
        }

        public virtual void OnMouseDown()
        {
            if (m_debug)
            {
                Debug.Log("Mouse down: " + name);
            }
        }

        protected virtual void OnLeftMouseDown()
        {
            if (m_debug)
            {
                Debug.Log("Mouse down left: " + name);
            }
        }

        protected virtual void OnRightMouseDown()
        {
            if (m_debug)
            {
                Debug.Log("Mouse down right: " + name);
            }
        }

        public virtual void OnMouseUp()
        {
            if (m_debug)
            {
                Debug.Log("Mouse up: " + name);
            }
        }

        protected virtual void OnLeftMouseUp()
        {
            if (m_debug)
            {
                Debug.Log("Mouse up left: " + name);
            }
        }

        protected virtual void OnRightMouseUp()
        {
            if (m_debug)
            {
                Debug.Log("Mouse up right: " + name);
            }
        }

        protected virtual void OnLeftMouseClick()
        {
            if (m_debug)
            {
                Debug.Log("Mouse click left: " + name);
            }
        }

        protected virtual void OnRightMouseClick()
        {
            if (m_debug)
            {
                Debug.Log("Mouse click right: " + name);
            }
        }

    }
}
