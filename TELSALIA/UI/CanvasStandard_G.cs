/*
 * Plain canvas controller answering to events named STANDARD.
 */
namespace TELSALIA.UI
{
    public class CanvasStandard_G : CanvasController_G
    {
        public override string CanvasName { get { return "STANDARD"; } }
    }
}
