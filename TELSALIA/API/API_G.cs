/*
 * Returns the registered input service, or null instead of failing when no input service has been
 * registered.
 */
using TELSALIA.Service;

namespace TELSALIA.API
{
    public static class API_G
    {
        public static IInputsService_G Inputs
        {
            get
            {
                if (Services_G.Has<IInputsService_G>() == false)
                {
                    return null;
                }
                return Services_G.Get<IInputsService_G>();
            }
        }
    }
}
