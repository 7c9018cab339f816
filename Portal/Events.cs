using TELSALIA.Events;
using UnityEngine;

namespace Portal
{
    /// <summary>
    /// A capture announces the texture its camera renders into, so the faces showing it can use it.
    /// </summary>
    public class CaptureTextureChanged_Evt : EventInfo_G
    {
        public PortalCapture PortalCapture { get; private set; }
        public RenderTexture RenderTexture { get; private set; }

        public CaptureTextureChanged_Evt(PortalCapture _portalCapture, RenderTexture _renderTexture) : base(null)
        {
            PortalCapture = _portalCapture;
            RenderTexture = _renderTexture;
        }
    }

    public class Teleport_Evt : EventInfo_G
    {
        public Teleport Teleport { get; private set; }

        public Teleport_Evt(Teleport _teleport) : base(null)
        {
            Teleport = _teleport;
        }
    }

    public class PlayerEnterTeleport_Evt : Teleport_Evt
    {
        public PlayerEnterTeleport_Evt(Teleport _teleport) : base(_teleport) { }
    }

    public class PlayerExitTeleport_Evt : Teleport_Evt
    {
        public PlayerExitTeleport_Evt(Teleport _teleport) : base(_teleport) { }
    }

    /// <summary>
    /// Fired just before the player is moved to a face of this portal.
    /// </summary>
    public class TeleportToPortal_Evt : EventInfo_G
    {
        public PortalName PortalName { get; private set; }

        public TeleportToPortal_Evt(PortalName _portalName) : base(null)
        {
            PortalName = _portalName;
        }
    }
}
