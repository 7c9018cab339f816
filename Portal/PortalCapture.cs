using TELSALIA.Events;
using UnityEngine;

namespace Portal
{
    /// <summary>
    /// Camera that films the target face from where the player stands relative to the source face,
    /// into a render texture the source face's preview shows.
    /// </summary>
    public class PortalCapture : MonoBehaviour
    {
        [SerializeField]
        private Camera m_camera = null;
        [SerializeField]
        private bool m_capture = true;

        public RenderTexture RenderTexture { get; private set; }

        #region Mono
        private void Start()
        {
            // Announced in Start, once every face has registered its listener in Awake.
            RenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
            m_camera.targetTexture = RenderTexture;
            SetCapture(m_capture);
            EventSystem_G.FireEvent(new CaptureTextureChanged_Evt(this, RenderTexture), true);
        }
        #endregion

        /// <summary>
        /// Places the camera at the given pose, expressed in the target face's local space.
        /// </summary>
        public void UpdateTransform(PortalDescription _target, Vector3 _localPosition, Vector3 _localDirection)
        {
            Transform target = Utils.PortalFaces[_target].transform;
            m_camera.transform.position = target.TransformPoint(_localPosition);
            m_camera.transform.rotation = Quaternion.LookRotation(target.TransformDirection(_localDirection), target.up);
        }

        /// <summary>
        /// A capture that is off keeps its last image and costs nothing.
        /// </summary>
        public void SetCapture(bool _capture)
        {
            m_capture = _capture;
            m_camera.enabled = _capture;
        }
    }
}
