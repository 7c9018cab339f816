/*
 * Defines cursor states and a serializable struct that groups a state with a cursor texture, its
 * hot spot and Unity's cursor render mode.
 */
using UnityEngine;

namespace TELSALIA
{
    public enum CursorState
    {
        INVALID,
        IDLE,
        READY
    }

    [System.Serializable]
    public struct CursorFeatures
    {
        public CursorState m_state;
        public Texture2D m_texture;
        public Vector2 m_hotSpot;

        [Tooltip("Determines whether the mouse cursor is rendered using software rendering or, on supported platforms, hardware rendering.")]
        public CursorMode m_cursorMode;
    }
}
