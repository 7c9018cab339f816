/*
 * Quits the application after the base UI click handling runs. Application.Quit is ignored while
 * running in the Unity editor.
 */
using TELSALIA.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TELSALIA
{
    public class ExitApplicationButton_G : AbstractInteractibleUI_G
    {
        public override void OnPointerClick(PointerEventData _eventData)
        {
            base.OnPointerClick(_eventData);
            Debug.Log("Exit application button clicked");
            Application.Quit();
        }
    }
}
