using TELSALIA.Network.API;
using TELSALIA.UI;
using UnityEngine.EventSystems;

namespace TELSALIA.Network.Module
{
    /// <summary>
    /// Button that stops the local game server, when one is running here.
    /// </summary>
    public class StopServerButton : AbstractInteractibleUI_G
    {
        public override void OnPointerClick(PointerEventData _eventData)
        {
            base.OnPointerClick(_eventData);
            if(API_Network.Server.IsLocallyRunning()) API_Network.Server.StopServer();
        }
    }
}
