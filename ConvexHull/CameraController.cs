/*
 * Moves and turns the attached object from per-frame key checks: Z/S along its forward axis, Q/D
 * along its right axis, A/E about its own up axis.
 */
using TELSALIA.Input;
using UnityEngine;

namespace ConvexHull
{
    public class CameraController : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Forward step per frame for Z or S, not scaled by frame time.
        /// </summary>
        [SerializeField] float m_verticalMoveSpeed = 1f;
        [SerializeField] float m_moveSpeed   = 1f;
        /// <summary>
        /// Degrees per frame; E turns by this value and A by its negative.
        /// </summary>
        [SerializeField] float m_rotationSpeed = 1f;
        #endregion
        #region Functions

        void Update()
        {
            if (Input_G.HasKey(KeyCode.Z))
                transform.position += transform.forward * m_verticalMoveSpeed;
            if (Input_G.HasKey(KeyCode.S))
                transform.position -= transform.forward * m_verticalMoveSpeed;

            if (Input_G.HasKey(KeyCode.Q))
                transform.position -= transform.right * m_moveSpeed;
            if (Input_G.HasKey(KeyCode.D))
                transform.position += transform.right * m_moveSpeed;

            // Pivoting on its own position turns it in place without shifting it.
            if (Input_G.HasKey(KeyCode.A))
                transform.RotateAround(transform.position, transform.up, -m_rotationSpeed);
            if(Input_G.HasKey(KeyCode.E))
                transform.RotateAround(transform.position, transform.up, m_rotationSpeed);
        }

        #endregion
    }
}
