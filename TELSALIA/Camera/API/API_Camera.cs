/*
 * Gives static access to the camera service and names three camera IDs as string constants.
 */
using TELSALIA.Service;

namespace TELSALIA.Camera.API
{
    public static class API_Camera
    {
        /// <summary>
        /// Expression-bodied, so it calls Services_G.Get again on every access.
        /// </summary>
        public static ICamerasService_G Camera => Services_G.Get<ICamerasService_G>();

        public const string CAMERA_ORTHOGRAPHIC = "CAMERA_ORTHOGRAPHIC";
        public const string CAMERA_STATIC = "CAMERA_STATIC";
        public const string CAMERA_UNITY = "CAMERA_UNITY";
    }
}
