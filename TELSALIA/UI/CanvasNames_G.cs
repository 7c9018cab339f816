/*
 * Names canvases by string constant, with INVALID and TEMPLATE beside STANDARD and LOADING.
 */
namespace TELSALIA.UI
{
    public static class CanvasNames_G
    {
        public const string INVALID = "INVALID";
        public const string TEMPLATE = "TEMPLATE";
        public const string STANDARD = "STANDARD";
        public const string LOADING = "LOADING";
    }
}
