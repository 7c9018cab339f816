/*
 * Tuning read by PlayerController for movement and jumping and by PlayerCamera for orbit, zoom and
 * smoothing.
 */
using UnityEngine;

namespace Main
{
    [CreateAssetMenu(fileName = "PlayerParams", menuName = "Main/PlayerParams", order = 1)]
    public class PlayerParams : ScriptableObject
    {
        [Header("Movement")]
        [Range(0.0f, 10.0f)]
        public float m_moveSpeed = 1.0f;

        /// <summary>
        /// Slerp share per physics step when the player turns toward the move direction.
        /// </summary>
        [Range(0.0f, 1.0f)]
        public float m_directionLerp = 0.1f;

        [Range(0f, 10f)]
        public float m_jumpImpulseFactor = 1.0f;

        [Header("Camera")]
        [Range(0.0f, 1f)]
        public float m_smoothPosition = 0.1f;

        /// <summary>
        /// Lower and upper bounds for wheel zoom; the camera starts at the maximum.
        /// </summary>
        [Range(0.0f, 10f)]
        public float m_minCameraDistance = 2f;

        [Range(0.0f, 10f)]
        public float m_maxCameraDistance = 10f;

        [Range(0.0f, 5f)]
        public float m_wheelSensibility = 2f;

        /// <summary>
        /// Starting pitch only; the camera then keeps the pitch between 10 and 80 degrees whatever
        /// this range allows.
        /// </summary>
        [Range(0.0f, 90f)]
        public float m_verticalInitialCameraRotation = 35f;

        [Range(0.0f, 10f)]
        public float m_horizontalMouseSensibility = 3f;

        [Range(0.0f, 10f)]
        public float m_verticalMouseSensibility = 3f;
    }
}
