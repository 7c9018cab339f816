/*
 * Click handler that, after the base click handling, starts the server through API_Network.Server
 * only when discovery reports no server answering; otherwise it logs and returns.
 */
using TELSALIA.Network.API;
using TELSALIA.UI;
using UnityEngine.EventSystems;
using UnityEngine;

namespace TELSALIA.Network.Module
{
    public class StartServerButton : AbstractInteractibleUI_G
    {
        public override void OnPointerClick(PointerEventData _eventData)
        {
            base.OnPointerClick(_eventData);

            if(API_Network.ServerDiscovery.IsServerDiscovered)
            {
                Debug.Log("The server already exists");
                return;
            }

            API_Network.Server.StartServer();
        }
    }
}
