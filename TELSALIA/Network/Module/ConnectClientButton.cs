/*
 * On click, starts the client's connect retry loop, without checking discovery or starting a
 * server.
 */
using TELSALIA.Network.API;
using TELSALIA.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TELSALIA.Network.Module
{
    public class ConnectClientButton : AbstractInteractibleUI_G
    {
        public override void OnPointerClick(PointerEventData _eventData)
        {
            base.OnPointerClick(_eventData);
            API_Network.CurrentClientConnection.ConnectClient();
        }
    }
}
