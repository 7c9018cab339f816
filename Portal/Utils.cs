/*
 * Static registries of portals by name and faces by description, shared by all faces, plus the
 * routine that moves the player from one face to the matching pose at another.
 */
using TELSALIA;
using TELSALIA.Events;
using System.Collections.Generic;
using UnityEngine;

namespace Portal
{
    public static class Utils
    {
        public static string CAMERA_ID { get => "Camera_portal"; }

        public static Dictionary<PortalName, Portal> Portals { get; } = new Dictionary<PortalName, Portal>();
        public static Dictionary<PortalDescription, PortalFace> PortalFaces { get; } = new Dictionary<PortalDescription, PortalFace>(); 

        public static void TeleportPlayer(PortalDescription _portalFrom, PortalDescription _portalTo)
        {
            // Both lookups throw if either description has no registered face.
            PortalFace portalFrom = PortalFaces[_portalFrom];
            PortalFace portalTo = PortalFaces[_portalTo];

            // Fired before the pose is mapped and applied. In the mapping, a player at local
            // (0,0,-1) from the source face is placed at portalTo.TransformPoint((0,0,-1)), the
            // same offset in the target face's frame.
            EventSystem_G.FireEvent(new TeleportToPortal_Evt(portalTo.PortalDescription.m_portalName), true);

            var (pos, dir) = portalFrom.GetRelativePlayerTransformFromPortal();
            Vector3 targetPosition = portalTo.transform.TransformPoint(pos);
            Vector3 targetDirection = portalTo.transform.TransformDirection(dir);

            TELSALIA.Service.Services_G.Get<IPlayerController>().Instance.UpdateTransform(targetPosition, targetDirection);
        } 
    }
}
