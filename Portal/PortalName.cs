/*
 * Names that key portals in Utils.Portals and identify the owning portal in each face's
 * description.
 */
using TELSALIA;
using UnityEngine;

namespace Portal
{
    public enum PortalName
    {
        NONE,
        PORTAL_A,
        PORTAL_B,
        PORTAL_C,
        PORTAL_D,
        PORTAL_E,
        PORTAL_F,
        PORTAL_G,
        PORTAL_H,
        PORTAL_I,
        PORTAL_J,
    }
}
