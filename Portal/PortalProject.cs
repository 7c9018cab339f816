using TELSALIA;
using TELSALIA.Camera.API;
using UnityEngine;

namespace Portal
{
    /// <summary>
    /// The Portals project: shows the player's camera when the project starts; the flow shows its
    /// static camera again when it stops.
    /// </summary>
    public class PortalProject : Project_G
    {
        [SerializeField]
        private PlayerController m_player = null;

        protected override Project Project => Project.PORTALS;

        protected override void LoadProject()
        {
            base.LoadProject();

            API_Camera.Camera.AddCamera(m_player);
            API_Camera.Camera.ShowCamera(Utils.CAMERA_ID);
        }
    }
}
