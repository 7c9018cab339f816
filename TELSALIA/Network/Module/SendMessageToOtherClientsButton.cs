/*
 * Debug button: sends a text message with a random number from 0 to 99 through the server to every
 * client except the sender.
 */
using TELSALIA.Network.API;
using TELSALIA.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TELSALIA.Network.Module
{
    public class SendMessageToOtherClientsButton : AbstractInteractibleUI_G
    {
        public override void OnPointerClick(PointerEventData _eventData)
        {
            base.OnPointerClick(_eventData);
            API_Network.CurrentClientConnection.SendNetworkData(
                "TARGET_OTHER_CLIENTS", 
                "SUBJECT_MESSAGE", 
                ("DATA_MESSAGE", $"Client speaking, here is a random number: {Random.Range(0, 100)}"));
        }
    }
}
