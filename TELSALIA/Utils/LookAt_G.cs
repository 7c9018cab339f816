/*
 * Turns the object every frame to face the camera, or straight away from it when m_reverseForward
 * is set.
 */
using TELSALIA.Camera.API;
using UnityEngine;

namespace TELSALIA.Utils
{
    public class LookAt_G : MonoBehaviour
    {
        [SerializeField] bool m_lockAxisY;
        [SerializeField] bool m_reverseForward;

        private void Update()
        {
            Vector3 lookAtDirection = (API_Camera.Camera.GetCamera().GetCameraPosition() - transform.position) * (m_reverseForward ? -1 : 1);

            // Dropping the vertical component keeps the object upright so it only turns around the
            // world Y axis.
            if (m_lockAxisY)
                lookAtDirection = Vector3.ProjectOnPlane(lookAtDirection, Vector3.up);

            this.transform.rotation = Quaternion.LookRotation(lookAtDirection, Vector3.up);
        }
    }
}
