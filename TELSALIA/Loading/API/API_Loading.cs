/*
 * Reaches the registered ILoading service through Services_G on each access.
 */
using TELSALIA.Service;

namespace TELSALIA.Loading.API
{
    public static class API_Loading
    {
        public static ILoading Loading => Services_G.Get<ILoading>();
    }
}
