using UnityEngine;

namespace Portal
{
    /// <summary>
    /// A portal of a world, registered in Utils.Portals under its name for its lifetime; its faces
    /// point to it.
    /// </summary>
    public class Portal : MonoBehaviour
    {
        public PortalName m_portalName = PortalName.NONE;
        public World m_world = null;

        #region Mono
        private void Awake()
        {
            // Dictionary.Add throws if two portals share the same name.
            Utils.Portals.Add(m_portalName, this);
        }

        private void OnDestroy()
        {
            Utils.Portals.Remove(m_portalName);
        }
        #endregion
    }
}
