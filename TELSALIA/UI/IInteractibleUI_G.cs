using UnityEngine.EventSystems;

namespace TELSALIA.UI
{
    /// <summary>
    /// A UI element that receives the pointer events.
    /// </summary>
    public interface IInteractibleUI_G : IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
    }
}
