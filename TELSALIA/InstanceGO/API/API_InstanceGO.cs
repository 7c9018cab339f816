/*
 * Returns the registered IInstanceGO service, or null when none is registered.
 */
using TELSALIA.Service;

namespace TELSALIA.InstanceGO.API
{
    public static class API_InstanceGO
    {
        public static IInstanceGO Instance => Services_G.Has<IInstanceGO>() ? Services_G.Get<IInstanceGO>() : null;
    }
}
