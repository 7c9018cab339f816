/*
 * On click, connects to the discovered server; with no server discovered, it logs a warning and
 * returns instead of starting the endless retry loop.
 */
using TELSALIA.Network.API;
using TELSALIA.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TELSALIA.Network.Module
{
    public class JoinButton_G : AbstractInteractibleUI_G
    {
        public override void OnPointerClick(PointerEventData _eventData)
        {
            base.OnPointerClick(_eventData);
            if(!API_Network.ServerDiscovery.IsServerDiscovered)
            {
                Debug.LogWarning("A server is needed");
                return;
            }
            API_Network.CurrentClientConnection.ConnectClient();
        }
    }
}
