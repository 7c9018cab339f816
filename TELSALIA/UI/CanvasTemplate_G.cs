/*
 * Canvas named TEMPLATE, which the base class deactivates in Awake without subscribing.
 */
namespace TELSALIA.UI
{
    public class CanvasTemplate_G : CanvasController_G
    {
        public override string CanvasName { get { return "TEMPLATE"; } }
    }
}
