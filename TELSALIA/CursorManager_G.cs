/*
 * Sets the hardware cursor from a serialized list of per-state cursor settings in response to
 * ChangeCursorState_Event. Awake subscribes and then fires an event with the serialized start
 * state, so the first cursor goes through the same handler as later changes. A request for the
 * current state is ignored, and OnDestroy removes the listener.
 */
using TELSALIA.Events;
using TELSALIA.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA
{
    public class CursorManager_G : MonoBehaviour
    {
        #region Private API

        void Awake()
        {
            Singleton_G<EventSystem_G<ChangeCursorState_Event>>.Instance.RegisterListener(ChangeCursorState);
            // Fires the serialized start state; m_state is cleared first, so the handler does not
            // take it for the current state and sets its cursor.
            CursorState startState = m_state;
            m_state = CursorState.INVALID;
            EventSystem_G.FireEvent(new ChangeCursorState_Event(startState));
        }

        void OnDestroy()
        {
            Singleton_G<EventSystem_G<ChangeCursorState_Event>>.Instance.UnregisterListener(ChangeCursorState);
        }

        private void ChangeCursorState(ChangeCursorState_Event _changeCursorState)
        {
            // INVALID is refused as a request because it also marks the cleared state and a
            // missing list entry.
            if (_changeCursorState.CursorState == CursorState.INVALID)
            {
                Debug.LogError("Cannot be invalid");
                return;
            }
            else if (m_state == _changeCursorState.CursorState)
            {
                return;
            }

            // The state is stored before the lookup, so a state with no entry still becomes
            // current, and a repeated request for it returns early without another error.
            m_state = _changeCursorState.CursorState;

            CursorFeatures newCursor = m_cursors.Find(x => x.m_state == m_state);
            // A found entry whose state is INVALID is treated as no cursor configured for the
            // requested state.
            if (newCursor.m_state == CursorState.INVALID)
            {
                Debug.LogError("State " + m_state.ToString() + " not handled");
                return;
            }
            Cursor.SetCursor(newCursor.m_texture, newCursor.m_hotSpot, newCursor.m_cursorMode);
        }

        #endregion

        #region Variables

        [SerializeField]
        CursorState m_state;

        [SerializeField]
        private List<CursorFeatures> m_cursors = new List<CursorFeatures>();

        #endregion
    }

    /// <summary>
    /// Event carrying the requested cursor state; the setter is private, so the state is fixed at
    /// construction.
    /// </summary>
    public class ChangeCursorState_Event : EventInfo_G
    {
        public CursorState CursorState { get; private set; }

        public ChangeCursorState_Event(CursorState _cursorState) : base(null)
        {
            CursorState = _cursorState;
        }
    }
}
