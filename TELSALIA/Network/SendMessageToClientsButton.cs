/*
 * Debug button on the host: the server itself sends a message with a random number from 0 to 99 to
 * all clients.
 */
using TELSALIA.Network.API;
using TELSALIA.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TELSALIA.Network
{
    public class SendMessageToClientsButton : AbstractInteractibleUI_G
    {
        public override void OnPointerClick(PointerEventData _eventData)
        {
            base.OnPointerClick(_eventData);
            API_Network.Server.SendMessageToAllClients("SERVER_ID", 
                "SUBJECT_MESSAGE", new(){
                    ("DATA_MESSAGE", $"Server speaking, here is a random number: {Random.Range(0, 100)}")
                });
        }
    }
}
