using TELSALIA.UI;

namespace TELSALIA.Logo.Module
{
    /// <summary>
    /// Canvas whose name is LOGO ("CANVAS_LOGOS"), the key used by the show and hide events.
    /// </summary>
    public class CanvasLogo_G : CanvasController_G
    {
        public const string LOGO = "CANVAS_LOGOS";

        public override string CanvasName => LOGO;
    }
}
