/*
 * Gives string keys for the application context and two modes, and reaches the registered
 * IContexts_G service through Services_G on each access.
 */
using TELSALIA.Service;

namespace TELSALIA.Context.API
{
    public static class API_Context
    {
        public const string CONTEXT_APPLICATION = "CONTEXT_APPLICATION";

        public const string MODE_MOVING_CAMERA = "MODE_MOVING_CAMERA";
        public const string MODE_EDIT_TEXT_FIELD = "MODE_EDIT_TEXT_FIELD";

        public static IContexts_G Contexts => Services_G.Get<IContexts_G>();
    }
}
