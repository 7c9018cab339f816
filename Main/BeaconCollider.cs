/*
 * Trigger collider for a beacon. After the base handling, it broadcasts enter and exit events that
 * carry itself, but only for colliders on the Character layer, which lets the owning beacon
 * recognise its own events.
 */
using UnityEngine;
using TELSALIA;

using TELSALIA.Events;

namespace Main
{
    public class BeaconCollider : AbstractInteractibleCollider_G
    {
        protected override void OnTriggerEnter(Collider _collider) 
        {
            base.OnTriggerEnter(_collider);
            if(_collider.gameObject.layer != LayerMask.NameToLayer("Character"))
            {
                return;
            }
            EventSystem_G.FireEvent(new BeaconTriggerEnter_Evt(this));
        }

        protected override void OnTriggerExit(Collider _collider) 
        {
            base.OnTriggerExit(_collider);
            if(_collider.gameObject.layer != LayerMask.NameToLayer("Character"))
            {
                return;
            }
            EventSystem_G.FireEvent(new BeaconTriggerExit_Evt(this));
        }
    }
}
