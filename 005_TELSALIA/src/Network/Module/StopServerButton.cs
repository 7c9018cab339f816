using TELSALIA.Network.API;
using TELSALIA.UI;
using UnityEngine.EventSystems;

namespace TELSALIA.Network.Module
{
    /// <summary>
    /// Button that stops the local game server with no check on whether one is running.
    /// </summary>
    public class StopServerButton : AbstractInteractibleUI_G
    {
        public override void OnPointerClick(PointerEventData _eventData)
        {
            base.OnPointerClick(_eventData);
            API_Network.Server.StopServer();
        }
    }
}
