/*
 * Gives the main canvas controller its lookup name, which it takes from the CANVAS_MAIN field in
 * CanvasNames.
 */
namespace Knee
{
    using TELSALIA.UI;

    public class CanvasMain : CanvasController_G
    {
        public override string CanvasName => CanvasNames.CANVAS_MAIN;
    }

    public static class CanvasNames
    {
        #pragma warning disable IDE1006

        public static string CANVAS_MAIN = "CANVAS_MAIN";

        #pragma warning restore IDE1006
    }
}
