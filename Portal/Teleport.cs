/*
 * Trigger that lets the base class handle each enter and exit and then, only when the collider's
 * object has a PlayerController, fires PlayerEnterTeleport_Evt or PlayerExitTeleport_Evt with
 * itself. PortalFace matches the carried instance against its own trigger.
 */
using TELSALIA;
using TELSALIA.Events;
using UnityEngine;

namespace Portal
{
    public class Teleport : AbstractInteractibleCollider_G
    {
        protected override void OnTriggerEnter(Collider _collider)
        {
            base.OnTriggerEnter(_collider);
            if(_collider.GetComponent<PlayerController>() == null)
            {
                return;
            }

            EventSystem_G.FireEvent(new PlayerEnterTeleport_Evt(this), true);
        }

        protected override void OnTriggerExit(Collider _collider)
        {
            base.OnTriggerExit(_collider);
            if (_collider.gameObject.GetComponent<PlayerController>() == null)
            {
                return;
            }

            EventSystem_G.FireEvent(new PlayerExitTeleport_Evt(this), true);
        }
    }
}
